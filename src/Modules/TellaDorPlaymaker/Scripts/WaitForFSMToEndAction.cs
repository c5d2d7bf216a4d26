/*
 * Holds a state until the exercise ends or the user leaves, then sends one of two FSM events.
 * OnEnter subscribes to the escape button, the time manager's completion, the training manager's
 * end event and the simulator-closing signal. OnExit removes all four. Either end of time leads to
 * TimeEndEvent. Escape and simulator closing both lead to EscapeEndEvent. Each handler raises its
 * event and then finishes.
 */
using Zenject;
using HutongGames.PlayMaker;
using TellaDor.Log;
using TellaDor.Services;

namespace TellaDor.PlayMaker.Actions
{
    public class WaitForFSMToEndAction : FsmStateAction
    {
        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.FsmEvent)]
        public FsmEvent TimeEndEvent;

        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.FsmEvent)]
        public FsmEvent EscapeEndEvent;

        /// <summary>
        /// This is the input action id passed to both SubscribeButtonPressed and
        /// UnsubscribeButtonPressed, so the same button is added and removed.
        /// </summary>
        public const int EscapeInputAction = 101;

        [Inject]
        private IInputService _inputService;

        [Inject]
        private ITrainingManagerSceneService _tmService;

        [Inject]
        private SMKTimeManager _smkTimeManager;

        protected readonly IExtendedLogger logger = LogManager.Instance.GetLogger();

        [Inject]
        readonly SimClosingNetSessionSignal simClosingSingal;

        public WaitForFSMToEndAction() { }

        public WaitForFSMToEndAction (SimClosingNetSessionSignal simClosingSingal)
        {
            this.simClosingSingal = simClosingSingal;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            _inputService.SubscribeButtonPressed(OnEscapePressed, EscapeInputAction);
            _smkTimeManager.OnExerciseCompleted += OnTimeUp;
            // The two exercise-end sources share OnTimeUp, so whichever fires first sends
            // TimeEndEvent.
            _tmService.OnExerciseEnded += OnTimeUp;
            simClosingSingal.Listen(OnSimClosing);
        }

        public override void OnExit()
        {
            base.OnExit();
            _inputService.UnsubscribeButtonPressed(OnEscapePressed, EscapeInputAction);
            simClosingSingal.Unlisten(OnSimClosing);

            _smkTimeManager.OnExerciseCompleted -= OnTimeUp;
            _tmService.OnExerciseEnded -= OnTimeUp;
        }

        void OnTimeUp()
        {
            Fsm.Event(TimeEndEvent);
            Finish();
        }

        void OnEscapePressed(InputEventData eventData)
        {
            // The escape handler detaches itself before raising the event, so a second press
            // during the transition does nothing here.
            _inputService.UnsubscribeButtonPressed(OnEscapePressed, EscapeInputAction);

            Fsm.Event(EscapeEndEvent);

            Finish();
        }

        void OnSimClosing()
        {
            Fsm.Event(EscapeEndEvent);
            Finish();
        }

    }
}
