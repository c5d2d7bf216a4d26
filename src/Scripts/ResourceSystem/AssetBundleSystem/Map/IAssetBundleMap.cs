using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

// The project's IAssetBundleMap: the public surface of BaseAssetBundleMap, which implements it.
namespace ResourceSystem.AssetBundleSystem
{
    public interface IAssetBundleMap
    {
        void Init();
        void CreateMaps();
        string GetBundleContainingAsset(string assetName);
        string GetBundleContainingScene(string sceneName);
        string[] GetScenesFilterByName(Func<string, bool> predicate);
        void Dispose();
    }
}
