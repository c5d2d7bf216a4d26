/*
 * Starts two external helper programs, SMKsessionBatch.exe and FinalBatch.bat, and logs any
 * failure to start them. Each public method returns at once inside the Unity editor, so neither
 * program is started there. RunSessionBatch runs the executable from the Managed folder under
 * dataPath. RunFinalBatch runs the batch file from the application path. Neither method waits for
 * the started process or reads its exit code. Exceptions are caught and logged by message only, so
 * callers cannot tell whether the start succeeded.
 */
using TellaDor.Log;
using System.Diagnostics;
using System;

public class SMKsessionBatch
{
    private const string LOG_CAT = "SMKsessionBatch";

    public static void RunSessionBatch()
    {
        // no llamar al SMKsessionBatch cuando se está ejecutando en Unity
        if (UnityEngine.Application.isEditor)
        {
            return;
        }

        IExtendedLogger logger = LogManager.Instance.GetLogger();

        try
        {
            Process process = new Process();
            process.StartInfo.WorkingDirectory = FileNamesPaths.GetApplicationPath();
            logger.Log(LOG_CAT, "Run batch WorkingDirectory " + process.StartInfo.WorkingDirectory);
            process.StartInfo.FileName = UnityEngine.Application.dataPath + "/Managed/SMKsessionBatch.exe";
            // With the shell off, FileName must be a full path to an executable, which is why it
            // is built from dataPath.
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = true;
            process.EnableRaisingEvents = false;
            process.Start();
        }
        catch (Exception e)
        {
            logger.LogError(LOG_CAT, "Error running SMKSessionBatch " + e.Message);
        }
    }

    public static void RunFinalBatch()
    {
        // no llamar al SMKsessionBatch cuando se está ejecutando en Unity
        if (UnityEngine.Application.isEditor)
        {
            return;
        }

        IExtendedLogger logger = LogManager.Instance.GetLogger();

        try
        {
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
            startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            startInfo.WorkingDirectory = FileNamesPaths.GetApplicationPath().Replace("//", "/").Replace("/", "\\");
            startInfo.Arguments = "";
            // The relative name is resolved against the WorkingDirectory set above.
            startInfo.FileName = "FinalBatch.bat";
            System.Diagnostics.Process.Start(startInfo);
        }
        catch (System.Exception e)
        {
            logger.LogError(LOG_CAT, "Error running FinalBatch " + e.Message);
        }
    }
}
