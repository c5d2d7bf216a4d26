/*
 * Ends an exercise from a PlayMaker state. On entering, a coroutine does one of two things
 * depending on the mode. In instructor mode it tells the server this client is leaving. In
 * simulation mode it subscribes to the PI leaving and closed signals and asks the server to close
 * the PI. It then waits in 5-second steps. The orchestrator is finalized through
 * FinishOrchestrator, either when the PI closed signal arrives or when a wait runs out. The state
 * finishes only after the orchestrator calls back. OnExit drops the signal listeners in simulation
 * mode.
 */
using HutongGames.PlayMaker;
using TellaDor.Log;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using Zenject;
using SimulatorModes = TellaDor.SimulatorModes;
using UnityEngine;
using System.Collections;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK Orchestrator")]
    public class OrchestratorFinalizeExerciseAction : OrchestratorFsmStateAction
    {
        const float WaitDelay = 5f;// Ack time out for closing pi and orchestrator.
        [Inject] private SimulatorModes.ISimulatorModes simulatorMode;
        [Inject] private INetworkMessageService netMessageService;
        private readonly string logTag = typeof(OrchestratorFinalizeExerciseAction).ToString();

        /// <summary>
        /// Set by OnPIAck from the PI leaving signal. It is reset at the start of each InitGameEnd
        /// run and read once, after the first wait.
        /// </summary>
        private bool ackReceived = false;
        private bool piFinished = false;
        [Inject] private readonly PILeavingNetSessionSignal piLeavingSingal;
        [Inject] private readonly PIClosedNetSessionSignal piClosedClosedSingal;
        /// <summary>
        /// Kept so OnPIFinished can stop the pending waits, so that the coroutine does not also
        /// call FinishOrchestrator.
        /// </summary>
        private Coroutine gameEndCoroutine;

        public override void OnEnter()
        {
            base.OnEnter();

            try
            {

                gameEndCoroutine = StartCoroutine(InitGameEnd());
            }
            catch (System.Exception exc)
            {
                logger.LogException(exc);
                logger.LogError(logTag, exc.Message);
            }
        }

        private IEnumerator InitGameEnd()
        {
            ackReceived = false;

            // Si es Trainer
            if (simulatorMode.IsInstructorMode())
                netMessageService.ClientSendMessageToServer(NetMessageType.CLIENT_LEAVING);

            if (simulatorMode.IsSimulationMode())
            {
                piLeavingSingal.Listen(OnPIAck);
                piClosedClosedSingal.Listen(OnPIFinished);
                netMessageService.ClientSendMessageToServer(NetMessageType.CLOSING_PI);
            }

            // Se espera respuesta de ACK durante 5 segundos.
            yield return new WaitForSeconds(WaitDelay);

            // With no ack after the first wait, the orchestrator is finalized about 5 seconds
            // after entry. In instructor mode alone nothing listens for the ack, so this is the
            // path taken.
            if (!ackReceived)
            {
                FinishOrchestrator();
                yield break;
            }

            // Si han recibido ACK hay que cerrar el trainer/PI y si han recibido el ACK hay
            // que esperar a que se cierre el PI
            yield return new WaitForSeconds(WaitDelay);

            // After an ack the PI gets two more waits, 10 more seconds, so a forced finalize comes
            // about 15 seconds after entry. A closed signal in that time ends the coroutine
            // through OnPIFinished first.
            yield return new WaitForSeconds(WaitDelay);
            if (!piFinished)
                FinishOrchestrator();
        }

        private void OnPIAck()
        {
            ackReceived = true;
        }

        private void OnPIFinished()
        {
            piFinished = true;

            // Stopping the coroutine before finalizing keeps its pending timeout from invoking
            // FinishOrchestrator again.
            StopCoroutine(gameEndCoroutine);
            FinishOrchestrator();
        }

        private void FinishOrchestrator()
        {
            // The orchestrator calls OnOrchestratorFinalized when it is done, so the state
            // finishes in that callback, not here.
            orchestrator.InvokeFinalizeInScene(OnOrchestratorFinalized);
        }

        private void OnOrchestratorFinalized()
        {
            // Remaining message registrations are dropped before Finish lets the FSM leave this
            // state.
            netMessageService.UnregisterRemainingMessages();

            Finish();
        }

        public override void OnExit()
        {
            base.OnExit();

            // Only simulation mode subscribed in InitGameEnd, so only it unsubscribes here.
            if (simulatorMode.IsSimulationMode())
            {
                piLeavingSingal.Unlisten(OnPIAck);
                piClosedClosedSingal.Unlisten(OnPIFinished);
            }
        }
    }
}
