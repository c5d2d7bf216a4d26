/*
 * Waits for the exit GUI signal and turns it into an FSM event. The listener is attached in
 * OnEnter and removed in OnExit, so only an active state reacts to the signal.
 */
using HutongGames.PlayMaker;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{

    public class WaitForExitButtonAction : FsmStateAction
    {
        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.FsmEvent)]
        public FsmEvent ButtonEvent;

        [Inject]
        readonly ExitGUIControlSignal _exitGUIControlSignal;

        /// <summary>
        /// The parameterless constructor serves PlayMaker; the other one lets the signal be passed
        /// in directly.
        /// </summary>
        public WaitForExitButtonAction() { }

        public WaitForExitButtonAction(ExitGUIControlSignal exitGUIControlSignal)
        {
            _exitGUIControlSignal = exitGUIControlSignal;
        }


        public override void OnEnter()
        {
            base.OnEnter();
            _exitGUIControlSignal.Listen(OnReplayClosing);
        }

        public override void OnExit()
        {
            base.OnExit();
            _exitGUIControlSignal.Unlisten(OnReplayClosing);
        }

        void OnReplayClosing()
        {
            // The event is raised before Finish, so the transition the designer chose takes
            // effect.
            Fsm.Event(ButtonEvent);
            Finish();
        }
    }
}
