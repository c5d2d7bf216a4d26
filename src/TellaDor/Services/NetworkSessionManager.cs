using TellaDor.Log;
using TellaDor.Services.Network.Messages;
using TellaDor.SimulatorModes;
using UnityEngine.Networking;

// The closing handshake of a session between the simulator and the instructor station (bound NonLazy by
// SimulationSceneInstaller). The simulator sends CLOSING_PI when its exercise ends: the PI raises
// SimClosingNetSessionSignal (WaitForFSMToEndAction ends its exercise) and answers PI_LEAVING_SESSION, which the
// simulator raises as PILeavingNetSessionSignal; when the PI has finalized it sends CLIENT_LEAVING, which the
// simulator raises as PIClosedNetSessionSignal (both awaited by OrchestratorFinalizeExerciseAction).
namespace TellaDor.Services
{
    public class NetworkSessionManager
    {
        private readonly IExtendedLogger logger = LogManager.Instance.GetLogger();
        private readonly string logTag = typeof(NetworkSessionManager).Name;
        private readonly INetworkMessageService netMessageService;
        private readonly SimClosingNetSessionSignal simClosingSignal;
        private readonly PILeavingNetSessionSignal piLeavingSignal;
        private readonly PIClosedNetSessionSignal piClosedSignal;

        public NetworkSessionManager(INetworkService netService, INetworkMessageService netMessageService, ISimulatorModes simulatorModes,
            SimClosingNetSessionSignal simClosingSignal, PILeavingNetSessionSignal piLeavingSignal, PIClosedNetSessionSignal piClosedSignal)
        {
            this.netMessageService = netMessageService;
            this.simClosingSignal = simClosingSignal;
            this.piLeavingSignal = piLeavingSignal;
            this.piClosedSignal = piClosedSignal;

            // The host relays the session messages from one peer to the other.
            netService.OnHostStarted += RegisterRelays;
            if (NetworkServer.active)
                RegisterRelays();

            if (simulatorModes.IsInstructorMode())
            {
                netMessageService.RegisterClientMessageHandler<EmptyNetMessage>(NetMessageType.CLOSING_PI, OnSimClosing);
            }
            else if (simulatorModes.IsSimulationMode())
            {
                netMessageService.RegisterClientMessageHandler<EmptyNetMessage>(NetMessageType.PI_LEAVING_SESSION, OnPILeaving);
                netMessageService.RegisterClientMessageHandler<EmptyNetMessage>(NetMessageType.CLIENT_LEAVING, OnPIClosed);
            }
        }

        private void RegisterRelays()
        {
            netMessageService.RegisterServerBroadcastOthers<EmptyNetMessage>(NetMessageType.CLOSING_PI);
            netMessageService.RegisterServerBroadcastOthers<EmptyNetMessage>(NetMessageType.PI_LEAVING_SESSION);
            netMessageService.RegisterServerBroadcastOthers<EmptyNetMessage>(NetMessageType.CLIENT_LEAVING);
        }

        private void OnSimClosing(BaseNetMessage message)
        {
            logger.Log(logTag, "The simulator is closing the session");
            netMessageService.ClientSendMessageToServer(NetMessageType.PI_LEAVING_SESSION);
            simClosingSignal.Fire();
        }

        private void OnPILeaving(BaseNetMessage message)
        {
            logger.Log(logTag, "The instructor station is leaving the session");
            piLeavingSignal.Fire();
        }

        private void OnPIClosed(BaseNetMessage message)
        {
            logger.Log(logTag, "The instructor station has closed the session");
            piClosedSignal.Fire();
        }
    }
}
