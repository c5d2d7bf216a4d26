using System;
using TellaDor.Services;
using UnityEngine;

/// <summary>
/// Class to handle the load of Assets. This assets are loaded from the referenced prefab in the project or from a bundle
/// depending on <see cref="BundleOrPrefabObject.getFrom"/>.
/// </summary>
[Serializable]
public class BundleOrPrefabObject
{
    /// <summary>
    /// From where to load the Object.
    /// </summary>
    public LoadFromSource getFrom;

    /// <summary>
    /// Prefab to load.
    /// </summary>
    public UnityEngine.Object prefab;

    /// <summary>
    /// Prefab name in the bundle (without .prefab).
    /// </summary>
    public string assetName;

    /// <summary>
    /// Asset extension.
    /// </summary>
    public string extension;

    private UnityEngine.Object loadedObject = null;

    private IBundleService bundleService;

    /// <summary>
    /// Initializer. Mandatory if <see cref="BundleOrPrefabObject.getFrom"/> is Bundle.
    /// </summary>
    /// <param name="bundleService">Bundle service to use.</param>
    public void Init(IBundleService bundleService)
    {
        this.bundleService = bundleService;
        Load();
    }

    /// <summary>
    /// Is the object loaded.
    /// </summary>
    /// <returns>Loaded or not boolean state.</returns>
    public bool IsAvailable()
    {
        return this.loadedObject != null;
    }

    /// <summary>
    /// Get the loaded object.
    /// </summary>
    /// <typeparam name="T">Object type. Only Assets allowed.</typeparam>
    /// <returns>The loaded object as the parameter type or null if not loaded.</returns>
    public T Get<T>() where T:UnityEngine.Object
    {
        return (T)loadedObject;
    }

    private void Load()
    {
        if (this.getFrom == LoadFromSource.Project)
            this.Load(this.prefab);
        else
            this.LoadFromBundles();
    }

    private void Load(UnityEngine.Object item)
    {
        this.loadedObject = item;
    }

    private void LoadFromBundles()
    {
        bundleService.LoadAsset(this.assetName.ToBundleStringWithExtension(this.extension), this.Load);
    }
}
