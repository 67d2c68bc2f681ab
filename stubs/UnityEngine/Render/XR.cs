// Stand-in for UnityEngine.XR / UnityEngine.VR: XRSettings, InputTracking, XRNode, VRSettings.
namespace UnityEngine.XR
{
    /// <summary>Which VR device is loaded; a load takes effect at the next frame, as in Unity.</summary>
    public static class XRSettings
    {
        private static bool s_enabled;

        public static string loadedDeviceName { get; private set; } = string.Empty;

        // Can only be on while a device is loaded.
        public static bool enabled
        {
            get { return s_enabled; }
            set { s_enabled = value && !string.IsNullOrEmpty(loadedDeviceName); }
        }

        public static void LoadDeviceByName(string deviceName)
        {
            string name = deviceName ?? string.Empty;
            Engine.Post(() =>
            {
                loadedDeviceName = name;
                s_enabled = name.Length > 0;
            });
        }

        internal static void Reset()
        {
            loadedDeviceName = string.Empty;
            s_enabled = false;
        }
    }

    public enum XRNode
    {
        LeftEye = 0,
        RightEye = 1,
        CenterEye = 2,
        Head = 3,
    }

    public static class InputTracking
    {
        /// <summary>The head's rotation: the main camera's local rotation (identity without a camera).</summary>
        public static Quaternion GetLocalRotation(XRNode node)
        {
            Camera cam = Camera.main;
            return cam != null ? cam.transform.localRotation : Quaternion.identity;
        }
    }
}

namespace UnityEngine.VR
{
    /// <summary>The older name of XRSettings.</summary>
    public static class VRSettings
    {
        public static bool enabled
        {
            get { return UnityEngine.XR.XRSettings.enabled; }
            set { UnityEngine.XR.XRSettings.enabled = value; }
        }

        public static string loadedDeviceName => UnityEngine.XR.XRSettings.loadedDeviceName;

        public static void LoadDeviceByName(string deviceName)
        {
            UnityEngine.XR.XRSettings.LoadDeviceByName(deviceName);
        }
    }
}
