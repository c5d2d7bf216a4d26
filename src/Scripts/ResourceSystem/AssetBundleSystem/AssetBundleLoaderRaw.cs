using System.IO;
using UnityEngine;

// The project's raw asset bundle loader: loads a bundle file by name from the bundle folder (set by the translator
// from Configuration_BundleManifest_Path) or, when asked, from the streaming assets folder.
namespace ResourceSystem.AssetBundleSystem
{
    public interface IAssetBundleLoaderRaw
    {
        string BundlePath { get; set; }
        AssetBundle Load(string bundleName);
    }

    public class AssetBundleLoaderRaw : IAssetBundleLoaderRaw
    {
        public string BundlePath { get; set; }
        public bool useStreamingAssets;

        public AssetBundle Load(string bundleName)
        {
            string root = useStreamingAssets ? Application.streamingAssetsPath : BundlePath;
            return AssetBundle.LoadFromFile(Path.Combine(root ?? string.Empty, bundleName));
        }
    }
}
