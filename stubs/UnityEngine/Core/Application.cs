// Stand-in for Unity (UnityEngine): Application (paths, identity, quitting, log events).
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;

        // logMessageReceived is raised on the main thread only, as Unity does; the threaded event for any thread.
        internal static void RaiseLog(string condition, string stackTrace, LogType type, bool onMainThread)
        {
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
            if (onMainThread) logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        [Obsolete] public static void RegisterLogCallback(LogCallback handler) => logMessageReceived += handler;

        public static string dataPath => Player.DataPath;
        public static string streamingAssetsPath => Player.DataPath + "/StreamingAssets";
        public static string persistentDataPath => Player.PersistentDataPath;
        public static string temporaryCachePath => System.IO.Path.GetTempPath().Replace('\\', '/').TrimEnd('/');

        public static string productName { get; set; } = "Program";
        public static string companyName { get; set; } = "DefaultCompany";
        public static string version { get; set; } = "1.0";
        public static string unityVersion => "2019.4.0f1";
        public static string identifier { get; set; } = "com.DefaultCompany.Program";
        public static string absoluteURL => "";

        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isBatchMode => false;
        public static bool isFocused => true;
        public static bool isMobilePlatform => false;
        public static bool isConsolePlatform => false;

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
            quitting?.Invoke();
        }

        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

        [Obsolete] public static bool CanStreamedLevelBeLoaded(string levelName) => true;
        [Obsolete] public static bool CanStreamedLevelBeLoaded(int levelIndex) => true;
    }
}
