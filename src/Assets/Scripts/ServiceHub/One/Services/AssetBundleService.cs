/*
 * Exposes asset and scene loading on top of an injected AssetBundleManager, and every callback it
 * invokes runs synchronously once the manager call returns. Zenject first injects the translator,
 * registry feeder and manager. GlobalInitialization then configures the translator, initializes
 * the manager and feeds the registry, in that order, before marking the service ready.
 * InitBundlesForScene and UnloadBundles raise and lower the manager's cache depth around what a
 * scene loads. LoadFromResources skips the bundles and reads from Resources.
 */
using TellaDor.Services;
using ResourceSystem.AssetBundleSystem;
using ResourceSystem.AssetBundleSystem.Tellador;
using TellaDor.Log;
using System;
using UnityEngine;
using Zenject;

public class AssetBundleService : MonoBehaviour, IBundleService, IGlobalService
{
    /// <summary>
    /// The logger is taken from the LogManager singleton when the component is constructed.
    /// </summary>
    protected IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();
	/// <summary>
	/// This holds the full type name, which tags every error this class logs.
	/// </summary>
	private readonly string logTag = typeof(AssetBundleService).ToString();

    private TelladorAssetBundleTranslator telladorAssetBundleTranslator;
    private NetRegistryAssetsFromBundleFeeder registryFeeder;
    private AssetBundleManager assetBundleManager;

    public event BundleManagerVersion OnBundleVersionResult;
    public event LoadingBundle OnLoadingBundle;


    public string ServiceName => "AssetBundleRefactor";

    public bool IsServiceReady { get; private set; }

    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;


    /// <summary>
    /// Zenject method injection fills these fields, and GlobalInitialization and every load method
    /// dereference them.
    /// </summary>
    [Inject]
    private void Inject(TelladorAssetBundleTranslator telladorAssetBundleTranslator, NetRegistryAssetsFromBundleFeeder registryFeeder, AssetBundleManager assetBundleManager)
    {
        this.telladorAssetBundleTranslator = telladorAssetBundleTranslator;
        this.registryFeeder = registryFeeder;
        this.assetBundleManager = assetBundleManager;
    }

    /// <summary>
    /// The ready flag and event come only after all three steps return, so an exception in any step
    /// leaves IsServiceReady false. This method never raises OnServiceFailed.
    /// </summary>
    public void GlobalInitialization()
    {
        telladorAssetBundleTranslator.Configure();
        assetBundleManager.Initialize();
        registryFeeder.Feed();

        IsServiceReady = true;
        OnServiceReady?.Invoke(this);
    }

    /// <summary>
    /// Matches bundle scenes whose name contains baseSceneName but is not equal to it, ignoring
    /// case. For example, base "Port" matches "Port_es" but not "port". Any source other than
    /// Bundle returns null.
    /// </summary>
    public string[] GetLocalizatedScenes(string baseSceneName, LoadFromSource loadSceneFrom = LoadFromSource.Bundle)
    {
        if (loadSceneFrom == LoadFromSource.Bundle)
        {
            System.Func<string, bool> dynamicScenes = (string sceneInBundle) => ContainsButNotEqual(sceneInBundle, baseSceneName);
            return assetBundleManager.GetScenesFilterByName(dynamicScenes);
        }
        else
            return null;
    }

    /// <summary>
    /// Both strings are lower-cased with the current culture, so the containment test and the
    /// equality exclusion both ignore case.
    /// </summary>
    private bool ContainsButNotEqual(string baseString, string subString)
    {
        baseString = baseString.ToLower();
        subString = subString.ToLower();
        return baseString.Contains(subString) && !baseString.Equals(subString);
    }

    /// <summary>
    /// One UnloadBundles call undoes one increase made here.
    /// </summary>
    public void InitBundlesForScene()
    {
        assetBundleManager.IncreaseCacheDepth();
    }

    public void LoadAllAssetsFromBundle(string bundleName, Action<UnityEngine.Object[]> onLoad)
    {   
        UnityEngine.Object[] loadAssets = assetBundleManager.LoadAllObjectsFromBundle(bundleName);
        InvokeCallback(onLoad, loadAssets);
    }

    /// <summary>
    /// The asset is loaded as a plain Object, and callers cast it to the type they expect. With a
    /// null callback the load still happens and the result is dropped.
    /// </summary>
    public void LoadAsset(string name, Action<UnityEngine.Object> resultCallback)
    {
        UnityEngine.Object loadRequest = assetBundleManager.Load<UnityEngine.Object>(name);
        InvokeCallback(resultCallback, loadRequest);
    }

    public void LoadAssets(string[] names, Action<UnityEngine.Object[]> resultCallback)
    {
        // The result array has the same length and order as names, and each slot holds whatever
        // Load returned for that name.
        UnityEngine.Object[] arrayObject = new UnityEngine.Object[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            arrayObject[i] = assetBundleManager.Load<UnityEngine.Object>(names[i]);
        }

        InvokeCallback(resultCallback, arrayObject);
    }

    public void LoadAssets(string[] names, string extension, Action<UnityEngine.Object[]> resultCallback)
    {
    }

    /// <summary>
    /// Only the text before the first dot is used as the Resources path, so "Icons/Map.png" loads
    /// "Icons/Map". A missing asset is logged and the callback still receives null.
    /// </summary>
    public void LoadFromResources(string assetName, Action<UnityEngine.Object> resultCallback)
    {
        string[] splittedAssetName = assetName.Split('.');
        UnityEngine.Object obj = Resources.Load<UnityEngine.Object>(splittedAssetName[0]);
        if(obj == null)
        {
            string error = string.Format("Resources: LoadFromResources -> Asset: {0} is not include in resources folder.",assetName);
            logger.LogError(logTag, error);
        }
        InvokeCallback(resultCallback, obj);
    }

    public void LoadScene(string sceneName, Action<string, BundleLoadStatus> onStatusChanged)
    {
    }

    /// <summary>
    /// This loads only the bundle holding the scene and then reports FINISHED at once. The scene
    /// itself is not loaded here.
    /// </summary>
    public void LoadSceneAdditive(string sceneName, Action<string, BundleLoadStatus> onStatusChanged)
    {
        assetBundleManager.LoadBundleThatContainsScene(sceneName);
        InvokeCallback(sceneName, BundleLoadStatus.FINISHED, onStatusChanged);
    }

    public void LoadSceneBundle(string sceneName, Action OnBundleLoaded)
    {
        assetBundleManager.LoadBundleThatContainsScene(sceneName);
        InvokeCallback(OnBundleLoaded);
    }

    public string[] GetLoadedAssetBundlesName()
    {
        return assetBundleManager.GetLoadedAssetBundlesName();
    }
    public string ReadLatestVersion()
    {
        string bundledVersion = VersionReader.GetPublicVersion();
        // A null version passes through unchanged, and only an empty string is replaced with the
        // placeholder text.
        return bundledVersion == string.Empty ? "NOT VERSION FOUND" : bundledVersion;
    }

    public bool UnloadBundle(string bundleName, bool clean)
    {
        return false;
    }

    /// <summary>
    /// Assets at the current depth are unloaded before the depth drops, so the unload hits the
    /// level that InitBundlesForScene opened. Unity then releases unused assets and a collection
    /// runs.
    /// </summary>
    public void UnloadBundles()
    {
        assetBundleManager.UnloadAllFromCurrentDepth();
        assetBundleManager.DecreaseCacheDepth();
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    public void UnloadSceneBundle(string sceneName)
    {
        assetBundleManager.UnloadBundleThatContainsScene(sceneName);
    }

    /// <summary>
    /// These overloads call the callback only when it is non-null, so callers can pass null to skip
    /// the notification.
    /// </summary>
    private void InvokeCallback(Action<UnityEngine.Object> callback, UnityEngine.Object obj)
    {
        if (callback != null)
            callback(obj);
    }

    private void InvokeCallback(Action<UnityEngine.Object[]> callback, UnityEngine.Object[] obj)
    {
        if (callback != null)
            callback(obj);
    }

    private void InvokeCallback(Action callback)
    {
        if (callback != null)
            callback();
    }

    private void InvokeCallback(string sceneName, BundleLoadStatus loadStatus, Action<string, BundleLoadStatus> callback)
    {
        if (callback != null)
            callback(sceneName, loadStatus);
    }
}
