/*
 * Loads asset bundles, the scenes and assets inside them, and keeps what it loaded in a
 * depth-based cache so groups of bundles can be released together. Scene and asset requests first
 * ask the bundle map which bundle holds the name. LoadBundleAndDependencies then pulls that bundle
 * and, when enabled, each manifest dependency through LoadAssetBundle, which remaps the variant
 * name, checks availability, reuses a cached bundle or else loads and caches a new one. Init must
 * run before any other call, because the cache is created only there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace ResourceSystem.AssetBundleSystem
{
    public class LoadManager : MonoBehaviour, ILoadManager, IManager
    {
        [SerializeField] private bool useDependencies = true;

        [Inject] private IVariantManager          variantManager = null;
        [Inject] private IAssetBundleLoaderRaw    rawLoader      = null;
        [Inject] private IManifestManager         manifestManager = null;
        [Inject] private IAssetBundleMap          assetBundleMap = null;

        private Cache cache;

        public void Init()
        {
            cache = new Cache();
        }

        public void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // The scene's bundle has to be loaded before SceneManager can find a scene stored in
            // it; an unknown scene name throws from the map's dictionary lookup.
            LoadBundleThatContainsScene(sceneName);
            SceneManager.LoadScene(sceneName, mode);
        }

        public IEnumerator LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            LoadBundleThatContainsScene(sceneName);

            var asyncLoad = SceneManager.LoadSceneAsync(sceneName, mode);
            // Polls once per frame until the scene finishes loading; the bundle itself was already
            // loaded synchronously above.
            while (!asyncLoad.isDone)
            {
                yield return null;
            }
        }

        public void LoadBundleThatContainsScene(string assetName)
        {
            var bundleName = assetBundleMap.GetBundleContainingScene(assetName);
            LoadBundleAndDependencies(bundleName);
        }

        public void UnloadBundleThatContainsScene(string sceneName)
        {
            var bundleName = assetBundleMap.GetBundleContainingScene(sceneName);
            UnloadBundle(bundleName);
        }

        public void LoadAllScenesFromBundle(string bundleName)
        {
            var bundle = LoadBundleAndDependencies(bundleName);
            if (bundle == null)
            {
                return;
            }

            foreach (var scene in bundle.GetAllScenePaths())
            {
                SceneManager.LoadScene(scene, LoadSceneMode.Additive);
            }
        }

        public Object[] LoadAllObjectsFromBundle(string bundleName)
        {
            var bundle = LoadBundleAndDependencies(bundleName);
            if (bundle == null)
            {
                // Failure yields an empty array rather than null, so callers can iterate the
                // result directly.
                return new Object[0];
            }
            return bundle.LoadAllAssets();
        }

        public AssetBundle LoadBundleAndDependencies(string bundleName)
        {
            var bundle = LoadAssetBundle(bundleName);
            if (bundle == null)
            {
                return null;
            }

            // Dependencies are loaded only after the main bundle succeeded, and their own results
            // are not checked; with useDependencies off, only the requested bundle is loaded.
            if (useDependencies)
            {
                foreach (var dependency in manifestManager.GetAllDependencies(bundleName))
                {
                    LoadAssetBundle(dependency);
                }
            }
            
            return bundle;
        }

        private AssetBundle LoadAssetBundle(string bundleName)
        {
            // The cache is keyed by the remapped name, so the plain name and the variant name of a
            // bundle share one entry.
            bundleName = variantManager.RemapVariantName(bundleName);
            
            if (!variantManager.HasVariantAvailable(bundleName))
            {
                return null;
            }
            
            if (cache.ContainsAssetBundle(bundleName))
            {
                return cache.GetAssetBundle(bundleName);
            }

            var bundle = rawLoader.Load(bundleName);
            if (bundle == null)
            {
                return null;
            }

            cache.AddAssetBundle(bundleName, bundle);
            return bundle;
        }
        
        private void UnloadBundle (string bundleName)
        {
            bundleName = variantManager.RemapVariantName(bundleName);
            if (cache.ContainsAssetBundle(bundleName))
            {
                var bundle = cache.GetAssetBundle(bundleName);
                // Unload(true) also destroys assets already loaded from this bundle, which is why
                // ClearObjects follows the removal.
                bundle.Unload(true);
                cache.RemoveAssetBundle(bundleName);
                cache.ClearObjects();
            }
        }

        public void UnloadAllFromCurrentDepth()
        {
            foreach (var bundle in cache.AssetBundlesFromCurrentDepth())
            {
                bundle.Unload(true);
            }

            cache.ClearFromCurrentDepth();
        }

        public IEnumerable<AssetBundle> GetLoadedAssetBundles()
        {
            return cache.AssetBundles();
        }

        public T LoadAsset<T>(string assetName) where T : Object
        {
            // The cast throws InvalidCastException when the asset exists but is not a T; a null
            // result casts to null.
            return (T)LoadAsset(assetName);
        }

        private Object LoadAsset(string assetName)
        {
            // Objects are cached under the name exactly as passed; only the map lookup below
            // lowercases it.
            if (cache.ContainsObject(assetName))
            {
                return cache.GetObject(assetName);
            }
            
            string bundleName = assetBundleMap.GetBundleContainingAsset(assetName);

            // An empty name means the map found no match; ambiguous names throw inside the map and
            // never reach here.
            if (bundleName == string.Empty)
            {
                 return null;
            }
            
            AssetBundle bundle   = LoadBundleAndDependencies(bundleName);
            if (bundle == null)
            {
                return null;
            }
            Object      obj = bundle.LoadAsset(assetName);

            if (obj != null)
            {
                cache.AddObject(assetName, obj);
            }

            return obj;
        }
        
        public void IncreaseCacheDepth() => cache.IncreaseDepth();

        public void DecreaseCacheDepth() => cache.DecreaseDepth();
        
        public void Dispose ()
        {
            // Only bundles at the current cache depth are unloaded before the cache itself is
            // disposed.
            UnloadAllFromCurrentDepth();
            cache.Dispose();
        }
    }
}
