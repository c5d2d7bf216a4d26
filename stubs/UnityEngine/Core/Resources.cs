// Stand-in for Unity (UnityEngine): Resources (assets read from the resources folder) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes ?? Array.Empty<byte>(); }

        public string text
        {
            get
            {
                // drop a UTF-8 byte order mark, as Unity does
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }

        public byte[] bytes => data;

        public override string ToString() => text;
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset => loaded;
    }

    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> loadedAssets = new Dictionary<(string, Type), Object>();

        private static readonly HashSet<string> textExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { ".txt", ".json", ".xml", ".csv", ".bytes", ".html", ".htm", ".yaml", ".yml", ".fnt", ".md" };

        private static IEnumerable<string> FilesFor(string path)
        {
            string root = Player.ResourcesPath;
            string full = Path.Combine(root, path ?? "");
            string dir = Path.GetDirectoryName(full);
            string file = Path.GetFileName(full);
            if (dir == null || !Directory.Exists(dir) || string.IsNullOrEmpty(file)) return Enumerable.Empty<string>();
            return Directory.EnumerateFiles(dir, file + ".*").Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), file, StringComparison.OrdinalIgnoreCase))
                .Concat(File.Exists(full) ? new[] { full } : Array.Empty<string>());
        }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            if (loadedAssets.TryGetValue((path, type), out Object cached) && Object.IsAlive(cached)) return cached;
            Object asset = FilesFor(path).Select(f => FromFile(f, type)).FirstOrDefault(a => a != null);
            if (asset == null && type.IsAssignableFrom(typeof(GameObject)))
                asset = Placeholder(Path.GetFileName(path));
            else if (asset == null && typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(ScriptableObject))
            {
                asset = ScriptableObject.CreateInstance(type); // a blank asset of the asked type
                asset.name = Path.GetFileName(path);
            }
            if (asset != null) loadedAssets[(path, type)] = asset;
            return asset;
        }

        // A blank prefab named after the asked name: an inactive template that Instantiate copies.
        internal static GameObject Placeholder(string name)
        {
            var go = new GameObject(name);
            go.IsAssetObject = true;
            go.sceneHandle = 0;
            return go;
        }

        private static Object FromFile(string file, Type type)
        {
            string ext = Path.GetExtension(file);
            string name = Path.GetFileNameWithoutExtension(file);
            try
            {
                if (ext == ".prefab" && type.IsAssignableFrom(typeof(GameObject))) return PrefabFile.Read(file, Placeholder(name));
                if (ext == ".asset") return PrefabFile.ReadAsset(file, type, name);
                if (ext == ".mat" && type.IsAssignableFrom(typeof(Material))) return new Material(Shader.Find(File.ReadAllText(file).Trim())) { name = name }; // a material: its shader's name
                if (ext == ".renderTexture" && type.IsAssignableFrom(typeof(RenderTexture))) return new RenderTexture(256, 256, 24) { name = name };
                if (type.IsAssignableFrom(typeof(TextAsset)) && (textExtensions.Contains(ext) || type == typeof(TextAsset)))
                    return new TextAsset(File.ReadAllBytes(file)) { name = name };
                if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(ScriptableObject))
                {
                    ScriptableObject so = ScriptableObject.CreateInstance(type);
                    JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                    so.name = name;
                    return so;
                }
                if (type != typeof(Object) && typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(GameObject)
                    && !typeof(Component).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    var o = (Object)Activator.CreateInstance(type);
                    o.name = name;
                    return o;
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is System.Text.Json.JsonException)
            {
                Debug.LogWarning("Resources.Load could not read " + file + ": " + ex.Message);
            }
            return null;
        }

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Player.ResourcesPath, path ?? "");
            var result = new List<Object>();
            if (Directory.Exists(dir))
                foreach (string f in Directory.EnumerateFiles(dir).OrderBy(x => x, StringComparer.Ordinal))
                {
                    if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                    string rel = Path.GetRelativePath(Player.ResourcesPath, f).Replace('\\', '/');
                    rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                    Object o = Load(rel, systemTypeInstance);
                    if (o != null && !(o is GameObject go && go.IsAssetObject && go.components.Count == 1)) result.Add(o);
                }
            else
            {
                Object single = FilesFor(path).Select(f => FromFile(f, systemTypeInstance)).FirstOrDefault(a => a != null);
                if (single != null) result.Add(single);
            }
            return result.ToArray();
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest { loaded = Load(path, type) };
            request.Complete();
            return request;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var key in loadedAssets.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList())
                loadedAssets.Remove(key);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            GC.Collect();
            Registry.PruneOthers();
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
