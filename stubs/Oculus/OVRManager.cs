// Stand-in for the Oculus integration: OVRManager's headset mount events, raised by the player.
using System;
using UnityEngine;

public class OVRManager : MonoBehaviour
{
    public static event Action HMDMounted;
    public static event Action HMDUnmounted;

    /// <summary>The headset was put on (true) or taken off (false).</summary>
    public static void RaiseMount(bool mounted)
    {
        var handler = mounted ? HMDMounted : HMDUnmounted;
        if (handler != null) handler();
    }
}
