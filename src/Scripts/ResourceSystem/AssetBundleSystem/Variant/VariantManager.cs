/*
 * Holds the active variant list and uses it to choose among the variant builds of a bundle and to
 * check whether a named variant is allowed. Init caches the manifest's variant bundle names, which
 * RemapVariantName needs. SetVariant must be called before HasVariantAvailable, because it creates
 * the validator.
 */
using System;
using UnityEngine;
using Zenject;

namespace ResourceSystem.AssetBundleSystem
{
    public class VariantManager : MonoBehaviour, IVariantManager, IManager
    {
        [SerializeField] private string[] variants = Array.Empty<string>();

        [Inject] private IManifestManager manifestManager = null;

        public string[] Variants => variants;

        private string[] bundlesWithVariant;
        private VariantValidator validator;
        
        public void Init()
        {
            bundlesWithVariant = manifestManager.GetAllAssetBundlesWithVariant();
        }

        public void SetVariant(string[] variants)
        {
            this.variants  = variants;
            validator      = new VariantValidator(variants);
        }

        /// <summary>
        /// Example: with variants [en_xx_xx, xx_xx_xx] and bundles [ui.xx_xx_xx, ui.en_xx_xx], both
        /// ui and ui.fr_xx_xx map to ui.en_xx_xx, since en_xx_xx has index 0. If there are no ui
        /// entries, the name is returned unchanged.
        /// </summary>
        public string RemapVariantName(string assetBundleName)
        {
            var splitted = assetBundleName.Split('.');

            var baseName = splitted[0];
            var prefVariantOrder = int.MaxValue;
            var prefVariantIndex = -1;

            for (var i = 0; i < bundlesWithVariant.Length; i++)
            {
                var variant = bundlesWithVariant[i];

                var bundlePath = variant.Split('.');

                var baseName2 = bundlePath[0];
                var variant2  = bundlePath[1];

                if (baseName2 != baseName)
                {
                    continue;
                }

                var order = Array.IndexOf(variants, variant2);
                // A variant missing from the active list ranks below every listed one but above
                // the starting int.MaxValue. Such a bundle is still picked when nothing better
                // exists.
                if (order == -1)
                    order = int.MaxValue - 1;

                // Strict less-than keeps the earliest bundle among equally ranked ones.
                if (order < prefVariantOrder)
                {
                    prefVariantOrder = order;
                    prefVariantIndex   = i;
                }
            }
            
            if (prefVariantOrder == int.MaxValue - 1)
            {
                Debug.Log("Ambigious asset bundle variant chosen because there was no matching active variant: " + bundlesWithVariant[prefVariantIndex]);
            }

            if (prefVariantIndex != -1)
            {
                return bundlesWithVariant[prefVariantIndex];
            }
            
            return assetBundleName;
        }

        public bool HasVariantAvailable(string assetBundleName) 
            => validator.Validate(assetBundleName);

        public void Dispose()
        {
            
        }
    }
    
    public class VariantValidator
    {
        public string[] variants;

        public VariantValidator() : this(Array.Empty<string>())
        {
            
        }

        public VariantValidator(string[] variants)
        {
            this.variants = variants;
        }

        public bool Validate(string assetBundleName)
        {
            return HasVariantAvailable(assetBundleName);
        }

        /// <summary>
        /// Allows everything when no variants are set or the name has no variant part. Otherwise
        /// the variant must be in the list, so with [en_xx_xx] the name ui.fr_xx_xx fails.
        /// </summary>
        private bool HasVariantAvailable(string assetBundleName)
        {
            if (variants.Length == 0)
                return true;

            var variantName = GetVariant(assetBundleName);
            
            if (variantName == string.Empty)
                return true;
            
            var hasVariant = Array.IndexOf(variants, variantName) != -1;
            return hasVariant;
        }

        private string GetVariant(string assetBundleName)
        {
            string[] parts = assetBundleName.Split('.');
            
            // Only a name with exactly one dot counts as having a variant, so a.b.c counts as
            // having none.
            return parts.Length == 2 ? parts[1] : string.Empty;
        }
    }
}
