using TellaDor.Log;
using TellaDor.SimulatorModes;

// The simulator's answer to the instructor station's UDP requests (bound NonLazy by SimulationSceneInstaller):
// the PI's SetOcclusionScene sends "SCENARIO" to the simulator and waits for the name of the exercise's scenario.
namespace TellaDor.Services
{
    public class UDPListener
    {
        public const string ScenarioRequest = "SCENARIO";

        private readonly IExtendedLogger logger = LogManager.Instance.GetLogger();
        private readonly string logTag = typeof(UDPListener).Name;
        private readonly INetworkService netService;
        private readonly IContextService contextService;
        private readonly ISimulatorModes simulatorModes;

        public UDPListener(INetworkService netService, IContextService contextService, ISimulatorModes simulatorModes)
        {
            this.netService = netService;
            this.contextService = contextService;
            this.simulatorModes = simulatorModes;
            this.netService.OnUdpMessageReceived += OnUdpMessageReceived;
        }

        private void OnUdpMessageReceived(string message, string ip)
        {
            if (!simulatorModes.IsSimulationMode() || message == null)
                return;

            if (message.Trim() == ScenarioRequest)
            {
                string scenario;
                contextService.OriginalExerciseParameteres.TryGetValue(ScenarioRequest, out scenario);
                logger.Log(logTag, string.Format("Scenario [{0}] requested by [{1}]", scenario, ip));
                netService.SendUdpMessage(scenario ?? string.Empty, ip);
            }
        }
    }
}
