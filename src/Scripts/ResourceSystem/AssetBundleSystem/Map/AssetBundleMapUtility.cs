/*
 * Builds a JSON map of every asset and scene path in a folder of built asset bundles, and reads
 * that map back. WriteMapInFile loads the manifest bundle from the folder and hands its bundle
 * list to CreateMapElements, which loads, scans and unloads each bundle in turn. The elements are
 * then serialized to assetBundleMap.json in the same folder. LoadMapFromFile reads that file back,
 * or returns null when it does not exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace ResourceSystem.AssetBundleSystem
{
    /// <summary>
    /// This wrapper is needed because JsonUtility cannot serialize a bare List as the top-level
    /// value.
    /// </summary>
    [Serializable]
    public class MapElementsForJson<T> where T : MapElement
    {
        public List<T> elements;

        public MapElementsForJson(List<T> elements)
        {
            this.elements = elements;
        }
    }

    public class AssetBundleMapUtility
    {
        public static void WriteMapInFile<T>(string bundlePath, string manifestPath) where T : MapElement, new()
        {
            Debug.Log("Creating AssetBundle Map");

            var assetBundle = LoadAssetBundle(bundlePath, manifestPath);
            var manifest    = assetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");

            Func<string, AssetBundle> loadMethod = bundleName => LoadAssetBundle(bundlePath, bundleName);

            var elements = CreateMapElements<T>(manifest.GetAllAssetBundles(), loadMethod);
            // The manifest bundle stays loaded while the other bundles are scanned, and is
            // unloaded only afterwards.
            assetBundle.Unload(true);

            WriteMapInFile(elements, bundlePath);
        }

        public static void WriteMapInFile<T>(List<T> elements, string bundlePath) where T : MapElement
        {
            string jsonString = JsonUtility.ToJson(new MapElementsForJson<T>(elements), true);

            string path       = Path.Combine(bundlePath, "assetBundleMap.json");
            // Creating a StreamWriter from a path overwrites any existing map file.
            using (var sw = new StreamWriter(path))
            {
                sw.Write(jsonString);
            }
            Debug.Log($"AssetBundle map created at: {path}");
        }

        public static List<T> LoadMapFromFile<T>(string bundlePath) where T : MapElement
        {
            string path = Path.Combine(bundlePath, "assetBundleMap.json");

            if (!File.Exists(path))
            {
                return null;
            }
            
            var wrapper  = JsonUtility.FromJson<MapElementsForJson<T>>(File.ReadAllText(path));
            return wrapper.elements;
        }

        private static AssetBundle LoadAssetBundle(string bundlePath, string bundleName)
        {
            string   path   = Path.Combine(bundlePath, bundleName);
            return AssetBundle.LoadFromFile(path);
        }

        public static List<T> CreateMapElements<T>(string[] allAssetBundles, Func<string, AssetBundle> loadMethod)
            where T : MapElement, new()
        {
            List<T>      elements      = new List<T>();
            List<string> bundleNameAux = new List<string>();
            
            foreach (var bundleName in allAssetBundles)
            {
                // Bundles are grouped by the text before the first dot, so only the first variant
                // listed for each base name is scanned. For ["ui.en_xx_xx", "ui.fr_xx_xx",
                // "core"], only ui.en_xx_xx and core are loaded.
                var name = bundleName.Split('.')[0];
                if (bundleNameAux.Contains(name))
                {
                    continue;
                }
                
                var assetBundle = loadMethod.Invoke(bundleName);
                bundleNameAux.Add(name);
                foreach (var assetPath in assetBundle.GetAllAssetNames())
                {
                    // The last argument tells Create whether the path is a scene. Asset names and
                    // scene paths come from separate lists.
                    elements.Add(MapElement.Create<T>(assetBundle, assetPath, false));
                }

                foreach (var scenePath in assetBundle.GetAllScenePaths())
                {
                    elements.Add(MapElement.Create<T>(assetBundle, scenePath, true));
                }

                // Unloading each bundle before the next one is loaded keeps at most one scanned
                // bundle in memory at a time.
                assetBundle.Unload(true);
            }

            return elements;
        }
    }
}
