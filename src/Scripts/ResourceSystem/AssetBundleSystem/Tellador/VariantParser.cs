/*
 * Turns the configured country and product settings into an ordered list of variant names. Each
 * name has the form language_unknown_product, is lowercased, and uses xx to fill unused slots.
 * Language variants come first, then the common xx_xx_xx, then the product model and its
 * compatible products, with duplicates removed. VariantManager prefers variants that are listed
 * earlier.
 */
using System.Linq;
using TellaDor.Configuration;

namespace ResourceSystem.AssetBundleSystem.Tellador
{
    public class VariantParser
    {
        private const string variantToken = "xx";

        public string[] Variants { get; private set; }

        private IConfiguration configuration = null;

        public VariantParser(IConfiguration configuration)
        {
            this.configuration = configuration;
        }

        public void Parse()
        {
            Variants = ResolveVariants();
        }

        private string[] ResolveVariants()
        {
            var common      = new string[] { CommonVariant() };
            var language    = GetLanguageVariants(configuration.Country);
            var productInfo = GetProductVariants();

            // Example: Country en-US, model ModelA and compatible products [ModelB] give en_xx_xx,
            // us_xx_xx, xx_xx_xx, xx_xx_modela, xx_xx_modelb. A Country of xx would produce
            // xx_xx_xx twice, and Distinct drops the repeat.
            return language
                   .Concat(common)
                   .Concat(productInfo)
                   .Distinct()
                   .ToArray();
        }

        private string[] GetLanguageVariants(string countryOrLanguage)
        {
            // A value without a dash yields one element, so a plain country code gives a single
            // language variant.
            var langNames = countryOrLanguage.Split('-');
            for (int i = 0; i < langNames.Length; i++)
            {
                langNames[i] = LanguageVariant(langNames[i]);
            }

            return langNames;
        }

        private string[] GetProductVariants()
        {
            var productModel = configuration.GetStrValue("Configuration_ProductModel");
            var domains = configuration.GetStrDomain("Configuration_Compatible_Bundle_Products");

            // The product model is placed before the compatible products so that it ranks higher.
            var productNames = new[] { productModel }.Concat(domains).ToArray();
            
            for (int i = 0; i < productNames.Length; i++)
            {
                productNames[i] = ProductVariant(productNames[i]);
            }
            
            return productNames;
        }

        private string LanguageVariant(string language) => VariantInTokenFormat(language, variantToken, variantToken);
        private string ProductVariant(string product) => VariantInTokenFormat(variantToken, variantToken, product);
        private string CommonVariant() => VariantInTokenFormat(variantToken, variantToken, variantToken);

        private string VariantInTokenFormat(string language, string unknown, string product)
        {
            language = language.ToLower();
            unknown = unknown.ToLower();
            product = product.ToLower();
            return $"{language}_{unknown}_{product}";
        }
    }
}
