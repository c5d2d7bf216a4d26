/*
 * Keeps two keyed caches side by side, one for loaded objects and one for asset bundles, and
 * forwards lookups, adds and removals to the matching CacheCollection. The depth and
 * clear-from-depth calls are applied to both collections together, so the two stay in step.
 * Objects and bundles can also be cleared separately. After Dispose both collections are null, so
 * any later call on this instance throws a NullReferenceException.
 */
using System.Collections.Generic;

using UnityEngine;

namespace ResourceSystem.AssetBundleSystem
{
    public class Cache
    {
        private CacheCollection<Object>      objects;       // [key,Object]
        private CacheCollection<AssetBundle> assetBundles;  // [AssetbundleName,AssetBundle]

        public Cache()
        {
            objects      = new CacheCollection<Object>     ();
            assetBundles = new CacheCollection<AssetBundle>();
        }

        public bool ContainsObject      (string key            ) => objects     .ContainsKey(key            );
        public bool ContainsAssetBundle (string assetBundleName) => assetBundles.ContainsKey(assetBundleName);

        /// <summary>
        /// These are plain indexer lookups on the collection. Check ContainsObject or
        /// ContainsAssetBundle first, because what the indexer does on a missing key is up to
        /// CacheCollection.
        /// </summary>
        public Object      GetObject      (string objectKey     ) => objects     [objectKey     ];
        public AssetBundle GetAssetBundle (string assetBundleName) => assetBundles[assetBundleName];

        public void AddAssetBundle(string assetBundleName, AssetBundle assetBundle)
            => assetBundles.Add(assetBundleName, assetBundle);
        public void RemoveAssetBundle(string assetBundleName)
            => assetBundles.Remove(assetBundleName);

        public void AddObject(string objectKey, Object obj)
            => objects.Add(objectKey, obj);

        public IEnumerable<AssetBundle> AssetBundles()
            => assetBundles.Values;
        public IEnumerable<AssetBundle> AssetBundlesFromCurrentDepth()
            => assetBundles.ValuesFromCurrentDepth;

        public IEnumerable<KeyValuePair<string, AssetBundle>> AssetBundlesWithKey()
            => assetBundles.GetEnumerable();

        public void IncreaseDepth()
        {
            objects     .IncreaseDepth();
            assetBundles.IncreaseDepth();
        }

        public void DecreaseDepth()
        {
            objects     .DecreaseDepth();
            assetBundles.DecreaseDepth();
        }

        public void ClearObjects()
        {
            objects.Clear();
        }

        public void ClearAssetBundles()
        {
            assetBundles.Clear();
        }

        public void ClearFromCurrentDepth()
        {
            objects     .ClearFromCurrentDepth();
            assetBundles.ClearFromCurrentDepth();
        }

        /// <summary>
        /// Uses Clear rather than ClearFromCurrentDepth on both collections. Unlike after Dispose,
        /// the instance stays usable afterwards.
        /// </summary>
        public void Free()
        {
            ClearObjects();
            ClearAssetBundles();
        }

        public void Dispose()
        {
            Free();
            objects      = null;
            assetBundles = null;
        }
    }
}
