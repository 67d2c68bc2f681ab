// Stand-in for UnityEngine (engine reset): clears the RENDER area's static state.
namespace UnityEngine
{
    /// <summary>Engine.Start calls Reset so a new run starts without the previous run's gaze, render target, VR device or Android state.</summary>
    internal static class RenderState
    {
        internal static void Reset()
        {
            Physics.GazeTarget = null;
            RenderTexture.active = null;
            UnityEngine.XR.XRSettings.Reset();
            AndroidRuntime.Reset();
        }
    }
}
