using TellaDor;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    // Localization: booted as the start does, LocalizationService reads the configured language's file
    // (Resources/Localization/es); a screen's widget shows the text of the key its component names, and a key with
    // no text (an error title) shows as given.
    public class HudLocalizationTests
    {
        [Fact]
        public void ScreenTextsComeFromTheConfiguredLanguageFile()
        {
            var project = StartTests.Boot(TestData.Folder);
            var data = ScriptableObject.CreateInstance<FreePracticeScreenData>();
            data.Exercises = new Exercises { Course = new Course[0] };
            project.Resolve<IGUIService>().ChangeScreen("FreePracticeScreen", data);

            Assert.Equal("Parámetros", Object.FindObjectOfType<HWID_ExerciseParamHUnselectableButton>().ButtonTitle.text);
            Assert.Equal("ERROR: 32.1", project.Resolve<ILocalizationService>().Get("ERROR: 32.1"));
        }
    }
}
