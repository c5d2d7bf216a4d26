using System.IO;
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class StartTests
    {
        // How far the boot gets: the global installers bind the configuration read from the shipped data folder and,
        // with no Babel board present, the fake output; the scene's OrchestratorHelper then starts every global service
        // of the list, one at a time, to the end ("---- Starting Simulation").
        [Fact]
        public void BootInitializesEveryGlobalServiceOfTheList()
        {
            DiContainer project = Boot(TestData.Folder);

            Assert.Equal("ObrirexCar", project.Resolve<IConfiguration>().GetStrValue("Configuration_ProductModel"));
            Assert.IsType<FakeOutputService>(project.Resolve<IOutputService>());
            Assert.True(project.Resolve<GlobalOrchestratorFromList>().AreServiceInitialized);
        }

        // The start on a data folder, in a player emptied of what other tests left, for 120 frames; the project's container.
        internal static DiContainer Boot(string dataFolder)
        {
            EmptyPlayer();
            Start.Program.Boot(dataFolder);
            Player.Run(120);
            // The Rewired player is the process's: its maps come back to the default layout's, all on, as a new process has them.
            var maps = ProjectContext.Instance.Container.Resolve<IInputMapService>();
            maps.SetKeyboardMapEnabled(true);
            maps.SetLayoutEnabled("WASD");
            maps.SetLayoutEnabled("default");
            return ProjectContext.Instance.Container;
        }

        internal static void EmptyPlayer()
        {
            foreach (GameObject go in Object.FindObjectsOfType<GameObject>(true))
                if (go.transform.parent == null) Object.DestroyImmediate(go);
        }
    }
}
