using ResourceSystem.AssetBundleSystem;
using UnityEngine;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class AssetBundleVariantTests
    {
        // The build's manifest, as far as the variant manager asks it.
        private sealed class BuildManifest : IManifestManager
        {
            public AssetBundleManifest Manifest { get; } = null;
            public void Init() { }
            public string[] GetAllDependencies(string assetBundleName) => new string[0];
            public string[] GetDirectDependencies(string assetBundleName) => new string[0];
            public string[] GetAllAssetBundles() => GetAllAssetBundlesWithVariant();
            public string[] GetAllAssetBundlesWithVariant() => new[]
            {
                "vehicles.xx_xx_obrirexcar", "vehicles.xx_xx_xx", "signs.en_xx_xx", "signs.es_xx_xx", "hud.fr_xx_xx"
            };
            public void Dispose() { }
        }

        // Job (assets loaded from variant bundles): with the variants VariantParser makes for country ES and product
        // ObrirexCar (language, common, product, in that order), a bundle name is mapped to its variant of the
        // first active kind; with no active variant one of the others is taken, and a bundle without variants keeps
        // its name. A variant that is not active is not available.
        [Fact]
        public void BundleNameIsMappedToTheFirstActiveVariant()
        {
            var variants = new GameObject("VariantManager").AddComponent<VariantManager>();
            var container = new DiContainer();
            container.BindInstance<IManifestManager>(new BuildManifest());
            container.Inject(variants);
            variants.Init();
            variants.SetVariant(new[] { "es_xx_xx", "xx_xx_xx", "xx_xx_obrirexcar" });

            Assert.Equal("signs.es_xx_xx", variants.RemapVariantName("signs"));
            Assert.Equal("vehicles.xx_xx_xx", variants.RemapVariantName("vehicles"));
            Assert.Equal("hud.fr_xx_xx", variants.RemapVariantName("hud"));
            Assert.Equal("terrain", variants.RemapVariantName("terrain"));

            Assert.True(variants.HasVariantAvailable("signs.es_xx_xx"));
            Assert.False(variants.HasVariantAvailable("signs.en_xx_xx"));
            Assert.True(variants.HasVariantAvailable("terrain"));
        }
    }
}
