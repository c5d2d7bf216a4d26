using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>Asset bundles: the version of the bundles, the loaded ones, each unloaded on demand.</summary>
    public class BundleWindow : BaseWindow
    {
        [Inject] private IBundleService bundleService;

        private Vector2 size = new Vector2(300, 350);
        private Vector2 scroll;
        private string version = string.Empty;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
            version = bundleService.ReadLatestVersion();
        }

        protected override void PrintWindow()
        {
            GUILayout.Label("Version: " + version);

            scroll = GUILayout.BeginScrollView(scroll);
            foreach (string bundle in bundleService.GetLoadedAssetBundlesName())
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label(bundle);
                if (GUILayout.Button("Unload"))
                    bundleService.UnloadBundle(bundle, true);
                GUILayout.EndHorizontal();
            }
            GUILayout.EndScrollView();

            if (GUILayout.Button("Unload all"))
                bundleService.UnloadBundles();
        }
    }
}
