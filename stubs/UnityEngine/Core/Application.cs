// Stand-in for Unity (UnityEngine): Application (paths, identity, quitting, log events).
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static bool HasLogListeners => logMessageReceived != null;

        // logMessageReceived is raised on the main thread only, as Unity does.
        internal static void RaiseLog(string condition, string stackTrace, LogType type, bool onMainThread)
        {
            if (onMainThread) logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        public static string dataPath => Player.DataPath;
        public static string streamingAssetsPath => Player.DataPath + "/StreamingAssets";
        public static string persistentDataPath => Player.PersistentDataPath;

        public static string productName { get; set; } = "Program";
        public static string companyName { get; set; } = "DefaultCompany";
        public static string version { get; set; } = "1.0";

        public static bool isEditor => false;
        public static bool isPlaying => true;

        public static bool runInBackground { get; set; } = true;
        public static int targetFrameRate { get; set; } = -1;
        // A licence check: refused.
        public static bool HasProLicense() => false;

        public static void Quit() => Quit(0);

        public static void Quit(int exitCode)
        {
            if (PlayerLoop.quitRequested) return;
            PlayerLoop.quitRequested = true;
            PlayerLoop.exitCode = exitCode;
        }

        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

        [Obsolete] public static bool CanStreamedLevelBeLoaded(string levelName) => true;
        [Obsolete] public static bool CanStreamedLevelBeLoaded(int levelIndex) => true;
    }
}
