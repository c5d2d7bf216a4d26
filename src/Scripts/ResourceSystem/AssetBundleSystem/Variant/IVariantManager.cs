using System;
using UnityEngine;
using Zenject;

// The project's IVariantManager: the public surface of VariantManager, which implements it.
namespace ResourceSystem.AssetBundleSystem
{
    public interface IVariantManager
    {
        string[] Variants { get; }
        void Init();
        void SetVariant(string[] variants);
        string RemapVariantName(string assetBundleName);
        bool HasVariantAvailable(string assetBundleName);
        void Dispose();
    }
}
