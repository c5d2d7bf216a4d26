using UnityEngine;
using Zenject;

// The project's asset-bundle system managers (manifest, load, variant, maps): started and disposed together by
// AssetBundleManager.
namespace ResourceSystem.AssetBundleSystem
{
    public interface IManager
    {
        void Init();
        void Dispose();
    }
}
