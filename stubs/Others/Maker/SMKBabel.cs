// Stand-in for the maker's native Babel board library (SMKCOMUnityWin.SMKBabel): cockpit inputs, force feedback and motion platform.
// No board is present. The presence probe (getStatus_SMKBabel) fails the way the call fails when the board's native library is
// not installed, which is how BabelInput.Exists() tells that there is no board; start_SMKBabel answers ModuleError (-3);
// values read 0; writes, force feedback and platform commands go nowhere.
using System;

// The namespace the Babel input imports; the class itself is reached without it by other callers, so it is global.
namespace SMKCOMUnityWin { internal static class NamespaceMarker { } }

public static class SMKBabel
{
    const int ModuleError = -3;

    public static int start_SMKBabel() => ModuleError;

    public static void close_SMKBabel() { }

    public static int getStatus_SMKBabel()
    {
        throw new DllNotFoundException("SMKCOMUnityWin: no Babel board on this machine.");
    }

    public static float getValue_SMKBabel(string signalName) => 0f;

    public static void setValue_SMKBabel(string signalName, float value) { }

    public static void FFB_setActive(int active) { }
    public static void FFB_setLock(int locked) { }
    public static void FFB_setVehicleStarted(int started) { }
    public static void FFB_updateWheelParameters(float leftPressure, float rightPressure, float wheelType) { }
    public static void FFB_updateRoadParameters(float friction, float rugosity) { }
    public static void FFB_updateDynamicParameters(float speed, float leftLateralForce, float leftShock, float rightLateralForce, float rightShock) { }

    public static void MP_sendCommand(int command) { }
    public static void MP_updateDynamicParameters(float pitch, float roll, float acceleration, float yaw, float heave) { }
    public static void MP_playRumble(int type, float intensity) { }
    public static void MP_stopRumble() { }
}
