/*
 * Static wrapper over the SMKBabel native calls. It starts and closes the device, queries its
 * status, and reads or writes signals by BabelSignal.Name. Buttons and axes are derived from the
 * same float reading.
 */
using System;
using SMKCOMUnityWin;

public static class BabelInput
{
    public enum InitStatusCode
    {
        Ok = 1
        , NotUsed = 0
        , FileError = -1
        , SocketError = -2
        , ModuleError = -3
        , NotInitYet = -4
    }

    /// <summary>
    /// Holds the last start result cast to the enum. It stays NotInitYet until a start is
    /// attempted, and InitBabel leaves it unchanged when the device is already active.
    /// </summary>
    public static InitStatusCode initStatusCode = InitStatusCode.NotInitYet;

    public static bool InitBabel()
    {
        if (IsActive())
            return true;
        else
        {
            int errorCode = SMKBabel.start_SMKBabel();
            initStatusCode = (InitStatusCode)errorCode;
            return (errorCode == 1);
        }
    }

    public static void CloseBabel()
    {
        SMKBabel.close_SMKBabel();
    }

    public static bool IsActive()
    {
        int result = SMKBabel.getStatus_SMKBabel();
        return result > 0;
    }

    public static float GetRawValue(BabelSignal signal)
    {
        return SMKBabel.getValue_SMKBabel(signal.Name);
    }

    public static float GetAxisValue(BabelSignal signal)
    {
        return SMKBabel.getValue_SMKBabel(signal.Name);
    }

    public static bool GetButtonValue(BabelSignal signal)
    {
        // A button counts as pressed only above 0.5: a reading of 0.6 is true and 0.5 is false.
        return SMKBabel.getValue_SMKBabel(signal.Name) > 0.5f;
    }

    public static void SetButtonValue(BabelSignal signal, float value)
    {
        SMKBabel.setValue_SMKBabel(signal.Name, value);
    }

    /// <summary>
    /// Returns false when the status query throws any exception, and true otherwise, whatever
    /// status it reports.
    /// </summary>
    public static bool Exists()
    {
        try
        {
            IsActive();
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
