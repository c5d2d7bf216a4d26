/*
 * Shuts the application down after a fixed delay, optionally launching another program or running
 * a final session batch first. Each public entry point starts the private coroutine on the given
 * service, keyed by a fresh object. The coroutine closes the input devices when BabelInput exists,
 * waits CloseDelay seconds, runs one of the two follow-up actions, and then quits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using TellaDor.Services;
using UnityEngine;

public static class AppQuit
{
    /// <summary>
    /// Seconds to wait after closing the input devices and before the follow-up action and quit.
    /// </summary>
    private const float CloseDelay = 5.0f;


    /// <summary>
    /// With no target program, LaunchExternalApp gets empty strings and returns at once, so this
    /// only closes and quits.
    /// </summary>
    public static void CloseApp(ICoroutineService coroutineService) { coroutineService.StartCoroutine(new object(), CloseApp()); }
    public static void CloseApp(ICoroutineService coroutineService, string appRoot, string fileName, string arguments = "") { coroutineService.StartCoroutine(new object(), CloseApp(false, appRoot, fileName, arguments)); }

    public static void RestartApp(ICoroutineService coroutineService) { coroutineService.StartCoroutine(new object(), CloseApp(true)); }

    private static IEnumerator<float> CloseApp(bool runFinalBatch = false, string appRoot = "", string fileName = "", string arguments = "")
    {
        if (BabelInput.Exists())
        {
            BabelInput.CloseBabel ();
            SMK3DOFHandler.Close3DOF ();
        }
        yield return CoroutineUtils.WaitForSeconds(CloseDelay);

        if (runFinalBatch)
            SMKsessionBatch.RunFinalBatch ();
        else
            LaunchExternalApp (appRoot, fileName, arguments);
        
        Application.Quit();
    }

    /// <summary>
    /// Does nothing unless both appRoot and fileName are non-empty. The program starts in a hidden
    /// window with appRoot as its working directory.
    /// </summary>
    public static void LaunchExternalApp(string appRoot, string fileName, string arguments)
    {
        if (String.IsNullOrEmpty(appRoot) || String.IsNullOrEmpty(fileName))
            return;
        ProcessStartInfo startInfo = new ProcessStartInfo();
        startInfo.WindowStyle = ProcessWindowStyle.Hidden;
        startInfo.WorkingDirectory = appRoot;
        startInfo.FileName = fileName;
        startInfo.Arguments = arguments;
        Process.Start(startInfo);
    }

    /// <summary>
    /// Parent folder of Application.dataPath with backslashes: C:/Sim/Sim_Data gives C:\Sim.
    /// </summary>
    public static string AppRoot()
    {
        string path = string.Empty;
        DirectoryInfo appDirInfo = new DirectoryInfo(Application.dataPath);
        path = appDirInfo.Parent.FullName;
        return path.Replace("/", @"\");
    }

}
