using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

// The project's ILoadManager: the public surface of LoadManager, which implements it.
namespace ResourceSystem.AssetBundleSystem
{
    public interface ILoadManager
    {
        void Init();
        void LoadScene(string sceneName, LoadSceneMode mode);
        IEnumerator LoadSceneAsync(string sceneName, LoadSceneMode mode);
        void LoadBundleThatContainsScene(string assetName);
        void UnloadBundleThatContainsScene(string sceneName);
        void LoadAllScenesFromBundle(string bundleName);
        Object[] LoadAllObjectsFromBundle(string bundleName);
        AssetBundle LoadBundleAndDependencies(string bundleName);
        void UnloadAllFromCurrentDepth();
        IEnumerable<AssetBundle> GetLoadedAssetBundles();
        T LoadAsset<T>(string assetName) where T : Object;
        void IncreaseCacheDepth();
        void DecreaseCacheDepth();
        void Dispose();
    }
}
