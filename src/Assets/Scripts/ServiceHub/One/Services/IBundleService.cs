using ResourceSystem.AssetBundleSystem;
using ResourceSystem.AssetBundleSystem.Tellador;
using System;
using TellaDor.Log;
using TellaDor.Services;
using UnityEngine;
using Zenject;

// The project's IBundleService: the public surface of AssetBundleService, which implements it, plus IGlobalService.
namespace TellaDor.Services
{
    public interface IBundleService : IGlobalService
    {
        event BundleManagerVersion OnBundleVersionResult;
        event LoadingBundle OnLoadingBundle;
        string[] GetLocalizatedScenes(string baseSceneName, LoadFromSource loadSceneFrom = LoadFromSource.Bundle);
        void InitBundlesForScene();
        void LoadAllAssetsFromBundle(string bundleName, Action<UnityEngine.Object[]> onLoad);
        void LoadAsset(string name, Action<UnityEngine.Object> resultCallback);
        void LoadAssets(string[] names, Action<UnityEngine.Object[]> resultCallback);
        void LoadAssets(string[] names, string extension, Action<UnityEngine.Object[]> resultCallback);
        void LoadFromResources(string assetName, Action<UnityEngine.Object> resultCallback);
        void LoadScene(string sceneName, Action<string, BundleLoadStatus> onStatusChanged);
        void LoadSceneAdditive(string sceneName, Action<string, BundleLoadStatus> onStatusChanged);
        void LoadSceneBundle(string sceneName, Action OnBundleLoaded);
        string[] GetLoadedAssetBundlesName();
        string ReadLatestVersion();
        bool UnloadBundle(string bundleName, bool clean);
        void UnloadBundles();
        void UnloadSceneBundle(string sceneName);
    }
}
