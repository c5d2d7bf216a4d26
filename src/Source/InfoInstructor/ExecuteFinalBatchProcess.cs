/*
 * Starts FinalBatch.bat from the application directory in a hidden window and logs it; Run does
 * not wait for the batch to finish, and a failed start is logged, not rethrown.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using TellaDor.Log;
using TellaDor.Exceptions;
using TellaDor.Devices;
using TellaDor.IO;
using TellaDor.Threading;

public class ExecuteFinalBatchProcess : MonoBehaviour
{
    static TellaDor.Log.IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();

    public static void Run()
    {
        try
        {
            ProcessStartInfo p = new ProcessStartInfo();
            p.WindowStyle = ProcessWindowStyle.Hidden;
            p.WorkingDirectory = FileNamesPaths.GetApplicationPath();
            // The name is appended with no separator, so the full path relies on how
            // GetApplicationPath ends.
            p.FileName = FileNamesPaths.GetApplicationPath() + "FinalBatch.bat";
            p.Arguments = "";
            Process.Start(p);

            logger.Log(">>Proceso final batch");
        }
        catch (Exception ex)
		{
            logger.LogException(ex);
            logger.LogError("ExecuteFinalBatchProcess", "ERROR: Proceso final batch no finalizadas no ejecutado" + "\n");
        }
    }
}
