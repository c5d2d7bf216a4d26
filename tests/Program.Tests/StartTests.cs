using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    public class StartTests
    {
        [Fact]
        public void BootLoadsTheSimulationSceneFromTheStartingScene()
        {
            Start.Program.Boot(Path.GetFullPath(Path.Combine(System.AppContext.BaseDirectory, "../../../../../data")));
            Player.Run(30);

            Assert.True(SceneManager.GetSceneByName("SimulationScene").isLoaded);
        }
    }
}
