// Stand-in for Unity (UnityEngine): the player itself, driven by the start program (frames, paths, scene loading).
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    // A request to load a scene, handed to the start program's loader.
    public sealed class SceneLoadRequest
    {
        public string Name { get; internal set; }
        public int BuildIndex { get; internal set; }
        public LoadSceneMode Mode { get; internal set; }
        public AsyncOperation Operation { get; internal set; }
        internal int firstNewInstanceId;
        internal bool dispatched;
    }

    public static class Player
    {
        private static string dataPath;
        private static string persistentDataPath;
        private static string resourcesPath;

        // Simulated duration of one frame, in seconds.
        public static float FrameTime { get; set; } = 1f / 60f;

        // When set, Run waits between frames so that each frame lasts FrameTime of real time (for runs that talk
        // to the outside world); otherwise frames follow each other at once.
        public static bool PaceToRealTime { get; set; }

        // Whether OnGUI is called each frame.
        public static bool CallOnGUI { get; set; }

        // The folder that Application.dataPath answers.
        public static string DataPath
        {
            get => dataPath ??= Path.Combine(AppContext.BaseDirectory, "Data").Replace('\\', '/');
            set => dataPath = value?.Replace('\\', '/').TrimEnd('/');
        }

        // A writable folder (Application.persistentDataPath); created when first asked for.
        public static string PersistentDataPath
        {
            get
            {
                persistentDataPath ??= Path.Combine(Path.GetTempPath(), "UnityStandIn", Application.companyName, Application.productName).Replace('\\', '/');
                Directory.CreateDirectory(persistentDataPath);
                return persistentDataPath;
            }
            set => persistentDataPath = value?.Replace('\\', '/').TrimEnd('/');
        }

        // The folder Resources.Load reads (default: DataPath/Resources).
        public static string ResourcesPath
        {
            get => resourcesPath ?? DataPath + "/Resources";
            set => resourcesPath = value?.Replace('\\', '/').TrimEnd('/');
        }

        // Called for each SceneManager.LoadScene/LoadSceneAsync request; the loader builds the scene's objects
        // and then calls ReportSceneLoaded. With no loader, an empty scene is reported loaded at once.
        public static Action<SceneLoadRequest> SceneLoader { get; set; }

        // Names of the scenes in build order (answers buildIndex lookups); optional.
        public static string[] BuildScenes { get; set; } = Array.Empty<string>();

        public static bool QuitRequested => PlayerLoop.quitRequested;

        // The code given to Application.Quit.
        public static int ExitCode => PlayerLoop.exitCode;

        // Runs one frame.
        public static void Frame() => PlayerLoop.Frame();

        // Runs frames until Application.Quit() or maxFrames; returns the number of frames run.
        // On quit, OnApplicationQuit, OnDisable and OnDestroy are sent to every object.
        public static int Run(int maxFrames)
        {
            int n = 0;
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (n < maxFrames && !PlayerLoop.quitRequested)
            {
                PlayerLoop.Frame();
                n++;
                if (PaceToRealTime)
                {
                    double wait = n * (double)FrameTime - clock.Elapsed.TotalSeconds;
                    if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
                }
            }
            if (PlayerLoop.quitRequested) Shutdown();
            return n;
        }

        // Sends OnApplicationQuit, then tears every object down.
        public static void Shutdown() => PlayerLoop.Shutdown();

        // Tells the player that a scene's objects are built: every root object made since the request
        // (or all scene-less ones) goes into it, SceneManager raises its events and the load operation completes.
        public static Scene ReportSceneLoaded(string name, int buildIndex = -1, LoadSceneMode mode = LoadSceneMode.Single)
            => SceneManager.ReportLoaded(name, buildIndex, mode);
    }
}
