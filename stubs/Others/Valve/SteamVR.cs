// Stand-in for SteamVR (legacy SteamVR_Controller, SteamVR_Utils, Valve.VR). No headset or controller is connected:
// device lookups answer -1 and Input answers null for an index with no device.
using UnityEngine;

namespace Valve.VR
{
    public enum ETrackedDeviceClass { Invalid = 0, HMD = 1, Controller = 2, GenericTracker = 3, TrackingReference = 4 }

    public enum EVRButtonId { k_EButton_System = 0, k_EButton_ApplicationMenu = 1, k_EButton_Grip = 2, k_EButton_Axis0 = 32, k_EButton_Axis1 = 33 }
}

namespace Valve.VR.InteractionSystem { internal static class NamespaceMarker { } }

public static class SteamVR_Utils
{
    public struct RigidTransform
    {
        public Vector3 pos;
        public Quaternion rot;
    }
}

public static class SteamVR_Controller
{
    public enum DeviceRelation { First, Leftmost, Rightmost, FarthestLeft, FarthestRight }

    public class Device
    {
        public readonly uint index;
        public SteamVR_Utils.RigidTransform transform;
        public ulong pressedButtons;

        public Device(uint index) { this.index = index; }

        public bool GetPress(Valve.VR.EVRButtonId button) => (pressedButtons & (1UL << (int)button)) != 0;
    }

    // Connected devices by index; none on this machine.
    static readonly Device[] devices = new Device[16];

    public static Device Input(int deviceIndex)
    {
        return deviceIndex >= 0 && deviceIndex < devices.Length ? devices[deviceIndex] : null;
    }

    public static int GetDeviceIndex(DeviceRelation relation,
        Valve.VR.ETrackedDeviceClass deviceClass = Valve.VR.ETrackedDeviceClass.Controller, int relativeTo = 0)
    {
        for (int i = 0; i < devices.Length; i++)
            if (devices[i] != null) return i;
        return -1;
    }
}
