using TellaDor.HUD;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    // Loading screen: booted as the start does, the global list shows the loading screen once the GUI
    // service is ready, and the screen's bar follows the list's progress to its end.
    public class HudLoadingTests
    {
        [Fact]
        public void LoadingScreenFollowsTheGlobalListToItsEnd()
        {
            StartTests.Boot(TestData.Folder);

            Assert.Equal(1f, Object.FindObjectOfType<HSCR_LoadingSimulatorScreen>().progressBar.size);
        }
    }
}
