// Stand-in for Google VR: GvrVRHelpers.GetHeadRotation, the head pose read from the main camera.
using UnityEngine;

public static class GvrVRHelpers
{
    /// <summary>The head's rotation relative to the camera rig: the main camera's local rotation.</summary>
    public static Quaternion GetHeadRotation()
    {
        Camera cam = Camera.main;
        return cam == null ? Quaternion.identity : cam.transform.localRotation;
    }
}
