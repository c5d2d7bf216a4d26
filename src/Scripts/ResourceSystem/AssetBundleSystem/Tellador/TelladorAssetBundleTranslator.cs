/*
 * Points the asset bundle system at an external bundle folder named in configuration and sets the
 * active variants. Configure writes the loader's path, the manifest name and the VariantManager's
 * variant list. It must therefore run before ManifestManager loads its manifest.
 */
using System.IO;
using TellaDor.Configuration;
using UnityEngine;
using Zenject;

namespace ResourceSystem.AssetBundleSystem.Tellador
{
    public class TelladorAssetBundleTranslator : MonoBehaviour
    {
        [Inject] private IConfiguration configuration = null;
        [Inject] private AssetBundleLoaderRaw  loaderRaw = null;
        [Inject] private ManifestManager       manifestManager = null;
        [Inject] private VariantManager        variantManager = null;

        private VariantParser                  variantParser;
        private string                         variantToken;

        public void Configure()
        {
            var path       = ResolvePath();
            loaderRaw.BundlePath        = path;
            loaderRaw.useStreamingAssets = false;
            
            var manifestName    = ResolveManifest(path);
            manifestManager.manifestPath = manifestName;

            variantParser = new VariantParser(configuration);
            variantParser.Parse();
            variantManager.SetVariant(variantParser.Variants);
        }

        private string ResolvePath()
        {
            string hostPath   = configuration.GetStrDomain("Configuration_BundleManifest_Path")[0];
            string path       = string.Format("../../{0}", hostPath);

            // Example: with dataPath /proj/Assets and host path Bundles,
            // /proj/Assets/../../Bundles resolves to /Bundles.
            string assetPath = Application.dataPath;
            return Path.GetFullPath(Path.Combine(assetPath, path));
        }

        private string ResolveManifest(string path)
        {
            // The manifest bundle is named after the build output folder, so the last segment of
            // the folder path is the manifest name.
            return new DirectoryInfo(path).Name;
        }
    }
}
