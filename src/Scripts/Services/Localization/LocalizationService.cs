using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Log;
using UnityEngine;

// The project's localization service: the texts of the configured language (Resources TextAsset
// "Localization/<Configuration_Language>", key=value lines) plus the texts exercises add at run time; a key with no
// text is shown as it is.
namespace TellaDor.Services
{
    public interface ILocalizationService : IGlobalService
    {
        string Get(string key);
        void AddText(Dictionary<string, string> texts);
    }

    public class LocalizationService : ILocalizationService
    {
        private const string LANGUAGE_TOPIC = "language";
        private const string ADDED_TOPIC = "added";

        private readonly IExtendedLogger logger = LogManager.Instance.GetLogger();
        private readonly IConfiguration configuration;
        private readonly LocalizationHandler handler = new LocalizationHandler();
        private readonly Dictionary<string, string> addedTexts = new Dictionary<string, string>();

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public LocalizationService(IConfiguration configuration)
        {
            this.configuration = configuration;
        }

        public string ServiceName { get { return GetType().ToString(); } }

        public bool IsServiceReady { get; private set; }

        public void GlobalInitialization()
        {
            string resource = "Localization/" + configuration.Language;
            TextAsset asset = Resources.Load<TextAsset>(resource);
            if (asset != null)
            {
                Dictionary<string, string> texts;
                FileReader.ParseTextAssetAsStringStringDictionary(asset, out texts);
                handler.AddLanguageTexts(LANGUAGE_TOPIC, texts);
            }
            else
            {
                logger.LogWarning(ServiceName, "No localization texts found at Resources/" + resource);
            }

            IsServiceReady = true;
            if (OnServiceReady != null)
                OnServiceReady(this);
        }

        public string Get(string key)
        {
            if (string.IsNullOrEmpty(key))
                return string.Empty;
            string text = handler.Get(key);
            return string.IsNullOrEmpty(text) ? key : text; // a text with no entry (an error title, a code) shows as given
        }

        public void AddText(Dictionary<string, string> texts)
        {
            if (texts == null)
                return;
            foreach (KeyValuePair<string, string> text in texts)
                addedTexts[text.Key] = text.Value;
            handler.AddLanguageTexts(ADDED_TOPIC, new Dictionary<string, string>(addedTexts));
        }
    }
}
