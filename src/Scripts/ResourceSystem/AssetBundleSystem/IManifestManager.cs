using UnityEngine;
using Zenject;

// The project's IManifestManager: the public surface of ManifestManager, which implements it.
namespace ResourceSystem.AssetBundleSystem
{
    public interface IManifestManager
    {
        AssetBundleManifest Manifest { get; }
        void Init();
        string[] GetAllDependencies(string assetBundleName);
        string[] GetDirectDependencies(string assetBundleName);
        string[] GetAllAssetBundles();
        string[] GetAllAssetBundlesWithVariant();
        void Dispose();
    }
}
