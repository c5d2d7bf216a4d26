/*
 * Extends the map element with a flag that marks prefabs carrying a RegistrableIdentity component.
 * The map can then list the full paths of just those flagged elements.
 */
using System;
using System.Linq;
using UnityEngine;
using TellaDor.Services.Registry;

namespace ResourceSystem.AssetBundleSystem.Tellador
{
    [Serializable]
    public class NetMapElement : MapElement
    {
        public bool   isNetPrefab;

        protected override void Init(AssetBundle assetBundle, string fullPath, bool isScene)
        {
            base.Init(assetBundle, fullPath, isScene);
            // base.Init is called before IsNetPrefab, which reads extension and nameWithExtension.
            isNetPrefab = IsNetPrefab(assetBundle);
        }

        private bool IsNetPrefab(AssetBundle assetBundle)
        {
            // Only prefabs are loaded to check for the component. Assets with any other extension
            // are flagged false without being loaded.
            if (extension == "prefab")
            {
                var obj = assetBundle.LoadAsset<GameObject>(nameWithExtension);
                if (obj != null)
                {
                    var identity = obj.GetComponent<RegistrableIdentity>();

                    return identity != null;
                }
            }
            
            return false;
        }
    }

    public class NetAssetBundleMap : BaseAssetBundleMap<NetMapElement>
    {
        public string[] GetFullPathAllNetObjects()
            => Filter(element => element.isNetPrefab)
                .Select(element => element.fullPath)
                .ToArray();
    }
}
