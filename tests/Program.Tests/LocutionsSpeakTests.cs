using System.Collections.Generic;
using Crosstales.RTVoice;
using Crosstales.RTVoice.Model;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Locutions;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class LocutionsSpeakTests
    {
        // Job (spoken messages, GlobalLocutionService as GlobalInstaller binds it): a locution named by its alias is
        // spoken with the localized text, in a voice of the configured language (es) and at the product's rate;
        // the service reports it spoken. A locution that brings its own text is spoken as given.
        [Fact]
        public void LocutionIsSpokenInTheConfiguredLanguageWithItsLocalizedText()
        {
            var saved = Player.DataPath;
            var english = new Voice { Name = "Hazel", Culture = "en-GB" };
            var spanish = new Voice { Name = "Helena", Culture = "es-ES" };
            Speaker.Voices.AddRange(new[] { english, spanish });
            var spoken = new List<Wrapper>();
            Crosstales.RTVoice.Model.Event.SpeakCompleteEvent listen = w => spoken.Add(w);
            Speaker.OnSpeakComplete += listen;
            try
            {
                IConfiguration configuration = TrainingManagerExerciseTests.ShippedConfiguration();
                var localization = new LocalizationService(configuration);
                localization.AddText(new Dictionary<string, string> { { "Locution_0051", "Próxima parada" } });
                var container = new DiContainer();
                container.BindInstance(configuration);
                container.BindInstance<ILocalizationService>(localization);
                var locutions = new GameObject("GlobalLocutionService").AddComponent<GlobalLocutionService>();
                container.Inject(locutions);
                int done = 0;
                locutions.OnSpeaked += () => done++;

                locutions.GlobalInitialization();
                locutions.Speak("Locution_0051");
                locutions.Speak(new Locution("turn_left", "Gira a la izquierda"));

                Assert.Same(spanish, locutions.LoadedVoice);
                Assert.Equal(new[] { "Próxima parada", "Gira a la izquierda" }, spoken.ConvertAll(w => w.Text));
                Assert.All(spoken, w => Assert.Same(spanish, w.Voice));
                Assert.Equal(configuration.ProductModel.LocutionRate, spoken[0].Rate);
                Assert.Equal(2, done);
            }
            finally
            {
                Speaker.OnSpeakComplete -= listen;
                Speaker.Voices.Remove(english);
                Speaker.Voices.Remove(spanish);
                Player.DataPath = saved;
            }
        }
    }
}
