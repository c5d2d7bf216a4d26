// Stand-in for Unity (UnityEngine.SceneManagement): scenes, their loading through the start program, and their events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }

    public struct Scene : IEquatable<Scene>
    {
        private readonly int sceneHandle;

        internal Scene(int handle) { sceneHandle = handle; }

        internal SceneManager.SceneData Data => SceneManager.DataOf(sceneHandle);

        public int handle => sceneHandle;
        public string name => Data?.name;
        public string path => Data?.path;
        public int buildIndex => Data?.buildIndex ?? -1;
        public bool isLoaded => Data?.isLoaded ?? false;
        public bool isDirty => false;
        public int rootCount => SceneManager.RootsOf(sceneHandle).Count;

        public bool IsValid() => Data != null;

        public GameObject[] GetRootGameObjects() => SceneManager.RootsOf(sceneHandle).ToArray();

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            rootGameObjects.AddRange(SceneManager.RootsOf(sceneHandle));
        }

        public bool Equals(Scene other) => sceneHandle == other.sceneHandle;
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => sceneHandle;
        public static bool operator ==(Scene a, Scene b) => a.sceneHandle == b.sceneHandle;
        public static bool operator !=(Scene a, Scene b) => a.sceneHandle != b.sceneHandle;
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public int handle;
            public string name;
            public string path;
            public int buildIndex;
            public bool isLoaded;
        }

        private static readonly List<SceneData> scenes = new List<SceneData>();
        private static readonly List<SceneLoadRequest> requests = new List<SceneLoadRequest>();
        private static int nextHandle = 1;
        private static int activeHandle;
        private static int ddolHandle;
        private static int lastReportWatermark;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount => scenes.Count(s => s.isLoaded && s.handle != ddolHandle);
        public static int sceneCountInBuildSettings => Player.BuildScenes?.Length ?? 0;
        public static int loadedSceneCount => sceneCount;

        internal static SceneData DataOf(int handle) => handle == 0 ? null : scenes.FirstOrDefault(s => s.handle == handle);

        private static SceneData NewScene(string name, int buildIndex)
        {
            var d = new SceneData { handle = nextHandle++, name = name ?? "", buildIndex = buildIndex, path = "Assets/" + name + ".unity" };
            scenes.Add(d);
            return d;
        }

        // The scene that objects made now belong to (the active one, made on first need).
        internal static int SceneForNewObjects()
        {
            if (activeHandle == 0)
            {
                SceneData first = NewScene("Main", 0);
                first.isLoaded = true;
                activeHandle = first.handle;
            }
            return activeHandle;
        }

        internal static List<GameObject> RootsOf(int handle)
            => Registry.GameObjects().Where(g => !g.InAssetHierarchy && g.sceneHandle == handle && g.transform != null && g.transform.parent == null).ToList();

        internal static Scene SceneOf(GameObject go) => new Scene(go.transform?.root.gameObject.sceneHandle ?? 0);

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            if (ddolHandle == 0)
            {
                SceneData d = NewScene("DontDestroyOnLoad", -1);
                d.path = "";
                d.isLoaded = true;
                ddolHandle = d.handle;
            }
            SetSceneOfHierarchy(root, ddolHandle);
        }

        private static void SetSceneOfHierarchy(GameObject root, int handle)
        {
            foreach (Transform t in Finder.Hierarchy(root.transform)) t.gameObject.sceneHandle = handle;
        }

        public static Scene GetActiveScene() => new Scene(SceneForNewObjects());

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid() || !scene.isLoaded) return false;
            Scene old = GetActiveScene();
            if (old == scene) return true;
            activeHandle = scene.handle;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static Scene GetSceneAt(int index)
        {
            List<SceneData> loaded = scenes.Where(s => s.isLoaded && s.handle != ddolHandle).ToList();
            if (index < 0 || index >= loaded.Count) throw new ArgumentException("Invalid scene index " + index);
            return new Scene(loaded[index].handle);
        }

        public static Scene GetSceneByName(string name)
        {
            SceneData d = scenes.FirstOrDefault(s => s.isLoaded && (s.name == name || s.path == name));
            return new Scene(d?.handle ?? 0);
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            SceneData d = scenes.FirstOrDefault(s => s.isLoaded && s.buildIndex == buildIndex && s.handle != ddolHandle);
            return new Scene(d?.handle ?? 0);
        }

        public static Scene CreateScene(string sceneName)
        {
            SceneData d = NewScene(sceneName, -1);
            d.isLoaded = true;
            return new Scene(d.handle);
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go == null || !scene.IsValid() || go.transform.parent != null) return;
            SetSceneOfHierarchy(go, scene.handle);
        }

        // ---- loading ----

        private static string NameOf(int buildIndex)
            => Player.BuildScenes != null && buildIndex >= 0 && buildIndex < Player.BuildScenes.Length ? Player.BuildScenes[buildIndex] : "Scene" + buildIndex;

        private static int IndexOf(string name)
        {
            if (Player.BuildScenes == null) return -1;
            string shortName = System.IO.Path.GetFileNameWithoutExtension(name ?? "");
            for (int i = 0; i < Player.BuildScenes.Length; i++)
                if (Player.BuildScenes[i] == name || System.IO.Path.GetFileNameWithoutExtension(Player.BuildScenes[i]) == shortName) return i;
            return -1;
        }

        private static AsyncOperation Request(string name, int buildIndex, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            // a scene asked for by its path ("Assets/Scenes/X.unity") is named X
            string shortName = System.IO.Path.GetFileNameWithoutExtension(name ?? "");
            requests.Add(new SceneLoadRequest { Name = shortName, BuildIndex = buildIndex, Mode = mode, Operation = op });
            return op;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Request(sceneName, IndexOf(sceneName), mode);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Request(NameOf(sceneBuildIndex), sceneBuildIndex, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Request(sceneName, IndexOf(sceneName), mode);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => Request(NameOf(sceneBuildIndex), sceneBuildIndex, mode);

        // Hands waiting requests to the start program's loader (called at the start of each frame).
        internal static void ProcessRequests()
        {
            foreach (SceneLoadRequest r in requests.ToArray())
            {
                if (r.dispatched) continue;
                if (!r.Operation.allowSceneActivation) { r.Operation.progress = 0.9f; continue; }
                r.dispatched = true;
                r.firstNewInstanceId = Object.nextInstanceId;
                r.Operation.progress = 0.9f;
                if (Player.SceneLoader != null)
                {
                    try { Player.SceneLoader(r); }
                    catch (Exception ex) { Debug.LogException(ex); requests.Remove(r); r.Operation.Complete(); }
                }
                else ReportLoaded(r.Name, r.BuildIndex, r.Mode);
            }
        }

        internal static Scene ReportLoaded(string name, int buildIndex, LoadSceneMode mode)
        {
            SceneLoadRequest req = requests.FirstOrDefault(r => r.dispatched && r.Name == name)
                                   ?? requests.FirstOrDefault(r => r.dispatched);
            if (req != null) requests.Remove(req);
            if (buildIndex < 0) buildIndex = req?.BuildIndex >= 0 ? req.BuildIndex : IndexOf(name);
            int watermark = req?.firstNewInstanceId ?? lastReportWatermark;
            lastReportWatermark = Object.nextInstanceId;

            SceneForNewObjects();
            SceneData scene = NewScene(name, buildIndex);
            foreach (GameObject root in Registry.GameObjects()
                         .Where(g => !g.IsAssetObject && g.transform != null && g.transform.parent == null
                                     && g.instanceId >= watermark && g.sceneHandle != ddolHandle).ToList())
                SetSceneOfHierarchy(root, scene.handle);

            Scene old = GetActiveScene();
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData other in scenes.Where(s => s.isLoaded && s.handle != ddolHandle && s.handle != scene.handle).ToList())
                    Unload(other);
                Time.levelLoadTime = Time.frameTime;
            }
            scene.isLoaded = true;
            var s = new Scene(scene.handle);
            if (mode == LoadSceneMode.Single || DataOf(activeHandle) == null || !DataOf(activeHandle).isLoaded)
            {
                activeHandle = scene.handle;
                activeSceneChanged?.Invoke(old, s);
            }
            sceneLoaded?.Invoke(s, mode);
            req?.Operation.Complete();
            return s;
        }

        private static void Unload(SceneData d)
        {
            foreach (GameObject root in RootsOf(d.handle)) root.DestroyNow();
            d.isLoaded = false;
            sceneUnloaded?.Invoke(new Scene(d.handle));
            if (activeHandle == d.handle) activeHandle = scenes.FirstOrDefault(x => x.isLoaded && x.handle != ddolHandle)?.handle ?? 0;
        }

        private static AsyncOperation UnloadNow(SceneData d)
        {
            var op = new AsyncOperation();
            if (d != null && d.handle != ddolHandle) Unload(d);
            op.Complete();
            return op;
        }

        [Obsolete] public static bool UnloadScene(string sceneName) { SceneData d = DataOf(GetSceneByName(sceneName).handle); UnloadNow(d); return d != null; }
        [Obsolete] public static bool UnloadScene(int sceneBuildIndex) { SceneData d = DataOf(GetSceneByBuildIndex(sceneBuildIndex).handle); UnloadNow(d); return d != null; }
        [Obsolete] public static bool UnloadScene(Scene scene) { SceneData d = DataOf(scene.handle); UnloadNow(d); return d != null; }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadNow(DataOf(GetSceneByName(sceneName).handle));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadNow(DataOf(GetSceneByBuildIndex(sceneBuildIndex).handle));
        public static AsyncOperation UnloadSceneAsync(Scene scene) => UnloadNow(DataOf(scene.handle));
        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options) => UnloadNow(DataOf(scene.handle));
    }
}
