/*
 * Reads a fingerprint through the injected service and hands the result to the state machine.
 * ExecuteFingerprintOperation subscribes to the service's completion event and starts the read.
 * OnFingerprintReaded takes the result and unsubscribes. On success it copies three encodings of
 * the print into FSM string variables, finishes, and raises the success event. On failure it logs
 * an error and raises the error event. A missing event is logged instead of raised.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;

namespace TellaDor.PlayMaker.Actions
{

    [ActionCategory("SMK Fingerprint")]
    public class ReadFingerprintAction : FingerprintFsmStateAction
    {
        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
        public FsmEvent EventSuccess;
        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
        public FsmEvent EventError;

        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
        public FsmString FingerprintFIR;

        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
        public FsmString Fingerprint64WSQ;

        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
        public FsmString FingerprintBase64JPG;

        public override void ExecuteFingerprintOperation()
        {
            // The handler is attached before the read starts, so a completion raised during
            // ReadFingerPrint still reaches it.
            FingerprintService.ReadFingerprintDone += OnFingerprintReaded;
            FingerprintService.ReadFingerPrint();
        }

        private void OnFingerprintReaded(bool success)
        {
            // Detaching first keeps a later read, started by any other action, from calling back
            // into this instance.
            FingerprintService.ReadFingerprintDone -= OnFingerprintReaded;
            if (success)
            {
                logger.Log("Fingerprint reading successful");
                // The three variables are filled before the success event fires, so the next state
                // already sees the data.
                Fingerprint64WSQ.Value = FingerprintService.WSQFingerprint;
                FingerprintFIR.Value = FingerprintService.SocratesFingerprint;
                FingerprintBase64JPG.Value = FingerprintService.ProSimuladorFingerprint;

                Finish();

                // The success event is optional; without one, the action still finishes and the
                // FSM stays in this state.
                if (EventSuccess != null)
                {
                    Fsm.Event(EventSuccess);
                }
                else
                {
                    logger.Log("Fingerprint Success Event not defined");
                }

            }
            else
            {
                logger.LogError(logTag, "Fingerprint Reading Failed");
                if (EventError != null)
                {
                    Fsm.Event(EventError);
                }
                else
                {
                    logger.LogError(logTag, "Fingerprint Error Event not defined");
                }
            }
        }
    }
}
