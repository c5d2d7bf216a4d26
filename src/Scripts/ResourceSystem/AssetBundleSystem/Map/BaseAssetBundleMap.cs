/*
 * Builds and queries an index from asset paths, asset names and scene names to the bundles that
 * hold them. CreateMaps reads a saved map next to the bundles. If none is found or it is empty, it
 * builds one by loading every bundle the manifest lists and writes the result back. It then drops
 * entries whose bundle variant is unavailable and fills three lookup dictionaries from the
 * remaining elements, so lookups work only after Init. MapElement holds one entry and derives its
 * name parts from the full path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace ResourceSystem.AssetBundleSystem
{
    public abstract class BaseAssetBundleMap<T> : MonoBehaviour, IAssetBundleMap, IManager where T : MapElement, new()
    {
        [Inject] private IManifestManager manifestManager = null;
        [Inject] private IAssetBundleLoaderRaw rawLoader = null;
        [Inject] private IVariantManager variantManager = null;

        public List<T>                         map;
        /// <summary>
        /// Several elements can share a bare name, such as the same file name in different folders
        /// or with different extensions, hence a list per name.
        /// </summary>
        public Dictionary<string, List<T>>     dictionaryName;
        public Dictionary<string, T>           dictionaryFullPath;
        public Dictionary<string, T>           dictionaryScene;

        public void Init()
        {
            CreateMaps();
        }

        public void CreateMaps()
        {
            map      = AssetBundleMapUtility.LoadMapFromFile<T>(rawLoader.BundlePath);

            if (map == null || map.Count == 0)
            {
                map = AssetBundleMapUtility.CreateMapElements<T>(manifestManager.GetAllAssetBundles(), rawLoader.Load);
                AssetBundleMapUtility.WriteMapInFile(map, rawLoader.BundlePath);
            }

            map = FilterByAvailableVariants(map);

            dictionaryName     = new Dictionary<string, List<T>>();
            dictionaryFullPath = new Dictionary<string, T>      ();
            dictionaryScene    = new Dictionary<string, T>      ();
            
            foreach (var element in map)
            {
                if (!dictionaryName.ContainsKey(element.name))
                    dictionaryName[element.name] = new List<T>();
                dictionaryName[element.name].Add(element);

                // For fullPath and scene keys, a later duplicate replaces the earlier element
                // without error.
                dictionaryFullPath[element.fullPath] = element;

                if(element.isScene)
                    dictionaryScene[element.name] = element;
            }
        }

        private List<T> FilterByAvailableVariants(List<T> unfilteredMap)
        {
            return unfilteredMap.Where(element => variantManager.HasVariantAvailable(element.bundleName))
                                .ToList();
        }

        public string GetBundleContainingAsset(string assetName)
        {
            // Input is lowercased, so a match depends on the stored paths and names being
            // lowercase too.
            assetName     = assetName.ToLower();
            bool isPath = assetName.Contains('/');

            // Any slash marks a full path, which must equal a dictionaryFullPath key exactly.
            if (isPath)
            {
                if (dictionaryFullPath.ContainsKey(assetName))
                    return dictionaryFullPath[assetName].bundleName;
            }
            else
            {
                // For "hero.png" the split gives ["hero","png"], and only elements whose
                // nameWithExtension is "hero.png" qualify. For "Hero" there is no extension, so
                // exactly one element named "hero" is required and two or more throw. A name such
                // as "a.b.png" splits into three parts and is treated as the bare name "a".
                string[] splitted = assetName.Split('.');
                string name   = splitted[0];
                bool hasExt = splitted.Length == 2;
                if (dictionaryName.ContainsKey(name))
                {
                    List<T> elements = dictionaryName[name];
                    if (!hasExt)
                    {
                        if (elements.Count == 1)
                        {
                            return elements[0].bundleName;
                        }

                        throw new ArgumentException($"Ambigious asset name. Found several assets with the name: {assetName}");
                    }
                    else
                    {
                        MapElement[] targetElements = elements.Where(element => element.nameWithExtension == assetName).ToArray();
                        if (targetElements.Length == 1)
                        {
                            return targetElements[0].bundleName;
                        }
                        if (targetElements.Length == 0)
                        {
                            return string.Empty;
                        }

                        throw new ArgumentException($"Ambigious asset name. Found several assets with the name: {assetName}");
                    }
                }
            }
            return string.Empty;
        }

        public string GetBundleContainingScene(string sceneName)
        {
            // Unlike asset lookups, the scene name is not lowercased, and an unknown name throws
            // KeyNotFoundException.
            return dictionaryScene[sceneName].bundleName;
        }

        public string[] GetScenesFilterByName(Func<string, bool> predicate)
        {
            return dictionaryScene.Keys.Where(predicate).ToArray();
        }

        /// <summary>
        /// Lets derived maps query the variant-filtered element list.
        /// </summary>
        protected IEnumerable<T> Filter(Func<T, bool> predicate)
        {
            return map.Where(predicate);
        }

        public void Dispose()
        {
            foreach (var kvp in dictionaryName)
            {
                kvp.Value.Clear();
            }
            dictionaryName.Clear();
            dictionaryFullPath.Clear();
            map.Clear();
        }
    }
    
    [Serializable]
    public class MapElement
    {
        public string name;
        public string extension;
        public string nameWithExtension;
        public string fullPath;
        public string bundleName;
        public bool   isScene;

        protected virtual void Init(AssetBundle assetBundle, string fullPath, bool isScene)
        {
            this.bundleName      = assetBundle.name.ToLower();
            this.fullPath        = fullPath;
            
            // For "assets/ui/hero.prefab" this gives nameWithExtension "hero.prefab", name "hero"
            // and extension "prefab". A last segment without a dot makes aux[1] throw
            // IndexOutOfRangeException, and with several dots only the first two parts are kept.
            var  steps       = this.fullPath.Split('/');
            this.nameWithExtension = steps.Last();
            
            var aux = nameWithExtension.Split('.');
            this.name      = aux[0];
            this.extension = aux[1];

            this.isScene   = isScene;
        }

        /// <summary>
        /// Init is protected, so this factory is the way to build an element of any MapElement
        /// subtype through its parameterless constructor.
        /// </summary>
        public static T Create<T>(AssetBundle assetBundle, string fullPath, bool isScene) where T : MapElement, new()
        {
            var element = new T();
            element.Init(assetBundle, fullPath, isScene);
            return element;
        }
    }
}
