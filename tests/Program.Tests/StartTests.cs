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
            foreach (GameObject go in Object.FindObjectsOfType<GameObject>()) // what other tests left in the player
                if (go.transform.parent == null) Object.DestroyImmediate(go);
            Start.Program.Boot(TestData.Folder);
            Player.Run(60);
            DiContainer project = ProjectContext.Instance.Container;

            Assert.Equal("ObrirexCar", project.Resolve<IConfiguration>().GetStrValue("Configuration_ProductModel"));
            Assert.IsType<FakeOutputService>(project.Resolve<IOutputService>());
            Assert.True(project.Resolve<GlobalOrchestratorFromList>().AreServiceInitialized);
        }
    }
}
