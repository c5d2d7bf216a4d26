/*
 * Loads the build's manifest bundle through the raw loader on Init and answers dependency and
 * bundle-list queries from the AssetBundleManifest inside it. manifestPath must be set before
 * Init. The query methods need Init to have run, because Manifest is null until then.
 */
using UnityEngine;
using Zenject;

namespace ResourceSystem.AssetBundleSystem
{
    public class ManifestManager : MonoBehaviour, IManifestManager, IManager
    {
        [SerializeField] public  string              manifestPath = string.Empty;

        [Inject] private         IAssetBundleLoaderRaw rawLoader = null;

        private AssetBundle                           manifestAssetBundle;
        public AssetBundleManifest                    Manifest { get; private set; }

        public void Init()
        {
            LoadManifest();
        }
        
        private void LoadManifest()
        {
            manifestAssetBundle = rawLoader.Load(manifestPath);
            // AssetBundleManifest is the fixed asset name Unity gives the manifest inside the
            // manifest bundle.
            Manifest       = manifestAssetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
        }

        public string[] GetAllDependencies(string assetBundleName)
            => Manifest.GetAllDependencies(assetBundleName);

        public string[] GetDirectDependencies(string assetBundleName)
            => Manifest.GetDirectDependencies(assetBundleName);

        public string[] GetAllAssetBundles()
            => Manifest.GetAllAssetBundles();

        public string[] GetAllAssetBundlesWithVariant()
            => Manifest.GetAllAssetBundlesWithVariant();

        /// <summary>
        /// Unload(true) also destroys the Manifest object loaded from this bundle, so the query
        /// methods cannot be used after Dispose.
        /// </summary>
        public void Dispose() => manifestAssetBundle.Unload(true);
    }
}
