// Stand-in for Unity (UnityEngine): smaller engine types (frustum tests, asset bundles,
// the serialization callbacks) and the namespaces src/ imports without using a type of them.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    // The asset bundles of Unity's build cannot be read here: a file that exists loads as a bundle known by its file
    // name, whose manifest lists no bundle; an empty file holds no asset, else it is a JSON table of its prefabs by name
    // (asked by name or asset path, with or without ".prefab", the same object each time), each in the prefab form of PrefabFile
    // (one named "X.spriteatlas" is a blank sprite atlas, with no sprites);
    // a missing file fails (null, with Unity's error in the log), as in Unity.
    public class AssetBundle : Object
    {
        private string file;
        private readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static AssetBundle LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return new AssetBundle { name = Path.GetFileName(path).ToLowerInvariant(), file = path };
        }

        public T LoadAsset<T>(string name) where T : Object => name == "AssetBundleManifest" ? new AssetBundleManifest() as T : LoadAsset(name) as T;

        public Object LoadAsset(string name)
        {
            name = name.Substring(name.LastIndexOf('/') + 1);
            string text = file == null ? "" : File.ReadAllText(file);
            if (text.Trim().Length == 0) return null;
            foreach (var p in System.Text.Json.JsonDocument.Parse(text).RootElement.EnumerateObject())
                if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(p.Name + ".prefab", name, StringComparison.OrdinalIgnoreCase))
                    return loaded.TryGetValue(p.Name, out Object asset) ? asset : loaded[p.Name] = p.Name.EndsWith(".spriteatlas", StringComparison.OrdinalIgnoreCase)
                        ? new U2D.SpriteAtlas { name = Path.GetFileNameWithoutExtension(p.Name) } : PrefabFile.Read(p.Value, Resources.Placeholder(p.Name));
            return null;
        }
        public Object[] LoadAllAssets() => new Object[0];
        public string[] GetAllScenePaths() => new string[0];
        public string[] GetAllAssetNames() => new string[0];

        // Nothing was loaded from it, so nothing is freed.
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    // The list of bundles of a build and their dependencies, as held.
    public class AssetBundleManifest : Object
    {
        private readonly Dictionary<string, string[]> dependencies = new Dictionary<string, string[]>();

        public string[] GetAllAssetBundles() => new List<string>(dependencies.Keys).ToArray();

        public string[] GetAllAssetBundlesWithVariant() => Array.FindAll(GetAllAssetBundles(), n => n.Contains("."));

        public string[] GetDirectDependencies(string assetBundleName) =>
            dependencies.TryGetValue(assetBundleName, out string[] d) ? (string[])d.Clone() : new string[0];

        // Dependencies of dependencies, each once.
        public string[] GetAllDependencies(string assetBundleName)
        {
            var seen = new List<string>();
            var todo = new Stack<string>(GetDirectDependencies(assetBundleName));
            while (todo.Count > 0)
            {
                string n = todo.Pop();
                if (n == assetBundleName || seen.Contains(n)) continue;
                seen.Add(n);
                foreach (string d in GetDirectDependencies(n)) todo.Push(d);
            }
            return seen.ToArray();
        }
    }

    public static class GeometryUtility
    {
        // The six planes (left, right, bottom, top, near, far) of the camera's view, normals pointing inside.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 p = t.position, f = t.forward, u = t.up, r = t.right;
            float tanV = Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            float tanH = tanV * camera.aspect;
            Vector3 leftN = (f * tanH + r).normalized;
            Vector3 rightN = (f * tanH - r).normalized;
            Vector3 bottomN = (f * tanV + u).normalized;
            Vector3 topN = (f * tanV - u).normalized;
            return new[]
            {
                new Plane(leftN, p), new Plane(rightN, p), new Plane(bottomN, p), new Plane(topN, p),
                new Plane(f, p + f * camera.nearClipPlane), new Plane(-f, p + f * camera.farClipPlane),
            };
        }

        // False when the box lies wholly behind one of the planes.
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 c = bounds.center, e = bounds.extents;
            foreach (Plane pl in planes)
            {
                Vector3 n = pl.normal;
                float r = e.x * Mathf.Abs(n.x) + e.y * Mathf.Abs(n.y) + e.z * Mathf.Abs(n.z);
                if (Vector3.Dot(n, c) + pl.distance + r < 0f) return false;
            }
            return true;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }
}

namespace UnityEngine.Animations
{
    [Flags]
    public enum Axis { None = 0, X = 1, Y = 2, Z = 4 }
}

namespace UnityEngine.Experimental.TerrainAPI
{
    public static class TerrainUtility { }
}
