// Stand-in for Unity (UnityEngine.XR): XR settings and device state. This stand-in has no XR runtime, so no
// device can be loaded, no headset is present and XR stays off; the stats report no data.
namespace UnityEngine.XR
{
    public static class XRSettings
    {
        private static bool s_Enabled;
        private static string s_RequestedDevice = string.Empty;

        // XR can only be on with a device loaded.
        public static bool enabled
        {
            get => s_Enabled;
            set => s_Enabled = value && !string.IsNullOrEmpty(loadedDeviceName);
        }

        public static string loadedDeviceName { get; private set; } = string.Empty;

        // The request is kept, but no runtime answers it, so loadedDeviceName stays empty.
        public static void LoadDeviceByName(string deviceName)
        {
            s_RequestedDevice = deviceName ?? string.Empty;
            loadedDeviceName = string.Empty;
            s_Enabled = false;
        }

        public static void LoadDeviceByName(string[] prioritizedDeviceNameList)
        {
            LoadDeviceByName(prioritizedDeviceNameList != null && prioritizedDeviceNameList.Length > 0 ? prioritizedDeviceNameList[0] : string.Empty);
        }
    }

    public static class XRDevice
    {
        public static bool isPresent => false;
        public static string model => string.Empty;
    }

    public static class InputTracking
    {
        // Nothing is tracked, so there is no pose to recenter.
        public static void Recenter() { }
    }

    public static class XRStats
    {
        public static bool TryGetDroppedFrameCount(out int droppedFrameCount)
        {
            droppedFrameCount = 0;
            return false;
        }

        public static bool TryGetFramePresentCount(out int framePresentCount)
        {
            framePresentCount = 0;
            return false;
        }

        public static bool TryGetGPUTimeLastFrame(out float gpuTimeLastFrameInMS)
        {
            gpuTimeLastFrameInMS = 0f;
            return false;
        }
    }
}
