/*
 * Registers each networked prefab from the bundle map with the registry service. When the
 * FeedRegistry setting is on, each flagged full path is loaded through the asset bundle manager
 * and the resulting GameObject is added. With the setting off, Feed does nothing.
 */
using UnityEngine;
using TellaDor.Services;
using TellaDor.Configuration;
using Zenject;

namespace ResourceSystem.AssetBundleSystem.Tellador
{
    public class NetRegistryAssetsFromBundleFeeder : MonoBehaviour
    {
        [Inject] private NetAssetBundleMap  map = null;
        [Inject] private IRegistryService   registryService = null;
        [Inject] private AssetBundleManager assetBundleManager = null;
        [Inject] private IConfiguration     configuration = null;

        public void Feed()
        {
            if (configuration.FeedRegistry)
            {
                var allFullPath = map.GetFullPathAllNetObjects();

                foreach (var fullPath in allFullPath)
                {
                    var go = assetBundleManager.Load<GameObject>(fullPath);
                    registryService.Add(go);
                }
            }
        }
    }
}
