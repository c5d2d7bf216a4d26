using System.IO;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TellaDor.SimulatorModes;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class StartTrainingManagerTests
    {
        // The Training Manager editor from the start: a copy of the shipped data whose Application.xml names the TM product
        // (as `-Configuration_ProductModel TM` does on the command line). The TM global list runs to its end, the TM editor's
        // global service included; the scene orchestrator then finds no exercise in the context (the TM menu scene sets it).
        [Fact]
        public void BootInTrainingManagerModeInitializesTheTrainingManagerGlobalList()
        {
            string data = TestData.Copy();
            string application = Path.Combine(data, "configuration/Application.xml");
            File.WriteAllText(application, File.ReadAllText(application).Replace(
                "key=\"Configuration_ProductModel\" value=\"ObrirexCar\"", "key=\"Configuration_ProductModel\" value=\"TM\""));

            DiContainer project = StartTests.Boot(data);

            Assert.True(project.Resolve<ISimulatorModes>().IsTrainingManagerMode());
            Assert.True(project.Resolve<TrainingManagerEditorGlobalService>().IsServiceReady);
            Assert.True(project.Resolve<GlobalOrchestratorFromList>().AreServiceInitialized);
            Directory.Delete(Path.GetFullPath(Path.Combine(data, "../..")), true);
        }
    }
}
