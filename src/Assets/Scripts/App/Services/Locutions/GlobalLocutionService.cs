using Crosstales.RTVoice;
using Zenject;
using System;
using System.Collections.Generic;
using System.Linq;
using Crosstales.RTVoice.Model.Event;
using TellaDor.Configuration;

namespace TellaDor.Services.Locutions
{
    /// <summary>
    /// Global locution service interface.
    /// </summary>
    public interface IGlobalLocutionService : IGlobalService
    {
        /// <summary>
        /// Event triggered when the service finishes speaking a locution or is stopped.
        /// </summary>
        event Action OnSpeaked;

        /// <summary>
        /// Gets a value indicating whether this instance is speaking.
        /// </summary>
        /// <value><c>true</c> if this instance is speaking; otherwise, <c>false</c>.</value>
        bool IsSpeaking { get; }

        /// <summary>
        /// Gets the voice loaded for the current language.
        /// </summary>
        Crosstales.RTVoice.Model.Voice LoadedVoice { get; }

        /// <summary>
        /// Loads the locution.
        /// </summary>
        /// <param name="locutionId">Locution identifier.</param>
        void LoadLocution(string locutionId);

        /// <summary>
        /// Loads the locution.
        /// </summary>
        /// <param name="locution">Locution object.</param>
        void LoadLocution(Locution locution);

        /// <summary>
        /// Speak the specified locutionId.
        /// </summary>
        /// <param name="locution">Locution.</param>
        void Speak(Locution locution);

        /// <summary>
        /// Speak the specified locutionId.
        /// </summary>
        /// <param name="locutionId">Locution identifier.</param>
        void Speak(string locutionId);

        /// <summary>
        /// Stops the current locution and invokes the callback method.
        /// </summary>
        void Stop();

        /// <summary>
        /// Changes the languague of the locution service.
        /// </summary>
        /// <param name="languague">Languague.</param>
        void SetLanguague(string languague);

        /// <summary>
        /// Stablish the locution rate, for playback speed setting it when instructor is around.
        /// </summary>
        /// <param name="locutionRate">Locution rate.</param>
        void SetLocutionRate(float locutionRate);
    }

    /// <summary>
    /// Global locution service implementation.
    /// </summary>
    /// <seealso cref="IGlobalLocutionService" />
    public class GlobalLocutionService : UnityEngine.MonoBehaviour, IGlobalLocutionService
    {
        [Inject] private IConfiguration configuration;
        [Inject] private ILocalizationService localizationService;
        readonly Dictionary<string, Locution> locutions = new Dictionary<string, Locution>();

        /// <summary>
        /// Gets the loaded voice.
        /// </summary>
        /// <value>The loaded voice.</value>
        public Crosstales.RTVoice.Model.Voice LoadedVoice { get; private set; }

        /// <summary>
        /// Event triggered when the service finishes speaking a locution or is stopped.
        /// </summary>
        public event Action OnSpeaked;

        /// <summary>
        /// Event triggered when the service is ready.
        /// </summary>
        public event ServiceReady OnServiceReady;

        /// <summary>
        /// Event triggered when the service finds an error while loading.
        /// </summary>
        public event ServiceInitializationFailed OnServiceFailed;

        /// <summary>
        /// Gets a value indicating whether this instance is speaking.
        /// </summary>
        /// <value><c>true</c> if this instance is speaking; otherwise, <c>false</c>.</value>
        public bool IsSpeaking
        {
            get { return Speaker.isSpeaking; }
        }

        /// <summary>
        /// Gets the name of the service.
        /// </summary>
        /// <value>The name of the service.</value>
        public string ServiceName
        {
            get { return GetType().ToString(); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is service ready.
        /// </summary>
        /// <value><c>true</c> if this instance is service ready; otherwise, <c>false</c>.</value>
        public bool IsServiceReady { get; private set; }

        /// <summary>
        /// Inits the service.
        /// </summary>
        public void GlobalInitialization()
        {
            //locutions should be cleared at the moment of loading a new circuit
            locutions.Clear();
            // Removing the handler before adding it keeps one subscription when initialization
            // runs again. Otherwise each completion would raise OnSpeaked once per extra
            // subscription.
            Speaker.OnSpeakComplete -= OnSpeak;
            Speaker.OnSpeakComplete += OnSpeak;
            // If no installed voice matches the configured language, LoadedVoice keeps its
            // previous value, which is null on the first run.
            SetLanguague(configuration.Language);
            // Each initialization resets the rate from configuration and discards any value set
            // earlier through SetLocutionRate.
            LocutionRate = configuration.ProductModel.LocutionRate;
            IsServiceReady = true;
            // Readiness is reported only after the voice and rate are set, so listeners can speak
            // straight away.
            OnServiceReady?.Invoke(this);
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~GlobalLocutionService()
        {
            // This mirrors OnDestroy. Removing a handler that is no longer subscribed has no
            // effect, so running both is harmless.
            Speaker.OnSpeakComplete -= OnSpeak;
        }

        /// <summary>
        /// Called when the service object is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            Speaker.OnSpeakComplete -= OnSpeak;
        }

        /// <summary>
        /// Loads the locution.
        /// </summary>
        /// <param name="locutionId">Locution identifier.</param>
        public void LoadLocution(string locutionId)
        {
            LoadLocution(LoadLocutionFromLocalization(locutionId));
        }

        /// <summary>
        /// Loads the locution.
        /// </summary>
        /// <param name="locution">Locution.</param>
        public void LoadLocution(Locution locution)
        {
            // A locution with no text is replaced by one whose text comes from localization,
            // looked up by its alias.
            if (string.IsNullOrEmpty(locution.Text))
                locution = LoadLocutionFromLocalization(locution.Alias);
            // The indexer overwrites any existing entry with the same alias, so the most recent
            // load wins.
            locutions[locution.Alias] = locution;
        }

        /// <summary>
        /// Loads the locution from localization.
        /// </summary>
        /// <returns>The locution from localization.</returns>
        /// <param name="locutionId">Locution identifier.</param>
        private Locution LoadLocutionFromLocalization(string locutionId)
        {
            return new Locution(locutionId, localizationService.Get(locutionId));
        }

        /// <summary>
        /// Speak the specified locutionId.
        /// </summary>
        /// <param name="locutionId">Locution identifier.</param>
        public void Speak(string locutionId)
        {
            // The first Speak loads the text lazily. Later calls reuse the cached text, even after
            // a language change, until GlobalInitialization clears the cache.
            if (!IsLocutionLoaded(locutionId))
                LoadLocution(locutionId);
            // The voice and rate are read at call time, so earlier SetLanguague or SetLocutionRate
            // calls affect the next utterance rather than one already playing.
            Speaker.Speak(locutions[locutionId].Text, null, LoadedVoice, true, LocutionRate);
        }

        /// <summary>
        /// Speak the specified locutionId.
        /// </summary>
        /// <param name="locution">Locution.</param>
        public void Speak(Locution locution)
        {
            // The passed object always replaces the cached entry for its alias before speaking.
            LoadLocution(locution);
            Speak(locution.Alias);
        }

        /// <summary>
        /// Called when locution finishes speak.
        /// </summary>
        /// <param name="wrapper">Wrapper.</param>
        private void OnSpeak(Crosstales.RTVoice.Model.Wrapper wrapper)
        {
            // The subscription is to a static Speaker event, so any completion reported by Speaker
            // raises OnSpeaked, not only completions started here.
            InvokeCallback();
        }

        /// <summary>
        /// Determines whether this instance is locution loaded the specified locutionId.
        /// </summary>
        /// <returns><c>true</c> if this instance is locution loaded the specified locutionId; otherwise, <c>false</c>.</returns>
        /// <param name="locutionId">Locution identifier.</param>
        private bool IsLocutionLoaded(string locutionId)
        {
            return locutions.ContainsKey(locutionId);
        }

        /// <summary>
        /// Stops the current locution and invokes the callback method.
        /// </summary>
        public void Stop()
        {
            // OnSpeaked is raised directly, even when nothing was speaking.
            Speaker.Silence();
            InvokeCallback();
        }

        /// <summary>
        /// Changes the languague of the locution service.
        /// </summary>
        /// <param name="languague">Languague.</param>
        public void SetLanguague(string languague)
        {
            // The match is a case-insensitive substring test on the culture, so "en" matches both
            // "en-US" and "en-GB". The first match in Speaker.Voices order is chosen.
            var voices = Speaker.Voices.Where(v => v.Culture.ToLowerInvariant().Contains(languague.ToLowerInvariant()));
            if (voices.Any())
                LoadedVoice = voices.ElementAt(0);
        }

        /// <summary>
        /// Invokes the callback.
        /// </summary>
        private void InvokeCallback()
        {
            OnSpeaked?.Invoke();
        }

        #region Locution Rate

        /// <summary>
        /// This is set only by GlobalInitialization and SetLocutionRate, and is passed unchanged to
        /// every Speak call.
        /// </summary>
        private float LocutionRate;

        /// <summary>
        /// Stablish the locution rate, for playback speed setting it when instructor is around.
        /// </summary>
        /// <param name="locutionRate">Locution rate.</param>
        public void SetLocutionRate(float locutionRate)
        {
            LocutionRate = locutionRate;
        }

        #endregion
    }
}
