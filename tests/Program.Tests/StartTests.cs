using System.IO;
using TellaDor.Configuration;
using TellaDor.Services;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class StartTests
    {
        // How far the boot gets: the global installers bind the configuration read from the shipped data/ and, with
        // no Babel board present, the fake output. (It then stops in GlobalInputInstaller's net controller, which
        // finds no Rewired map: the input configuration is an engine asset.)
        [Fact]
        public void BootBindsTheConfigurationFromDataAndTheFakeOutputWithoutDevice()
        {
            Record.Exception(() => Start.Program.Boot(Path.GetFullPath(Path.Combine(System.AppContext.BaseDirectory, "../../../../../data/Build/Program_Data"))));
            DiContainer project = ProjectContext.Instance.Container;

            Assert.Equal("ObrirexCar", project.Resolve<IConfiguration>().GetStrValue("Configuration_ProductModel"));
            Assert.IsType<FakeOutputService>(project.Resolve<IOutputService>());
        }
    }
}
