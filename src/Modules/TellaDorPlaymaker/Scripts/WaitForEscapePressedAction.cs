/*
 * Waits for the EscapeEndEvent button and then sends EscapeEndEvent. Entering the state subscribes
 * a handler with the injected input service, and the handler unsubscribes, fires the event and
 * finishes.
 */
using TellaDor.Services;
using Zenject;
using HutongGames.PlayMaker;
using TellaDor.Log;

namespace TellaDor.PlayMaker.Actions
{
    public class WaitForEscapePressedAction : FsmStateAction
    {
        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.FsmEvent)]
        public FsmEvent EscapeEndEvent;

        protected readonly IExtendedLogger logger = LogManager.Instance.GetLogger();

        public const int EscapeInputAction = 101;

        [Inject]
        private IInputService _inputService;

        [Inject]
        private IContextService contextService;

        /// <summary>
        /// For References: https://hutonggames.fogbugz.com/default.asp?W4239
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();

            _inputService.SubscribeButtonPressed(OnEscapePressed, EscapeInputAction);
        }

        /// <summary>
        /// Unsubscribing before the event is sent means a later press cannot reach this handler and
        /// fire the event a second time.
        /// </summary>
        void OnEscapePressed(InputEventData eventData)
        {
            _inputService.UnsubscribeButtonPressed(OnEscapePressed, WaitForEscapePressedAction.EscapeInputAction);

            Fsm.Event(EscapeEndEvent);

            Finish();
        }

        /// <summary>
        /// Unsubscribing here too means that leaving the state through another event leaves no
        /// handler on the input service.
        /// </summary>
        public override void OnExit()
        {
            _inputService.UnsubscribeButtonPressed(OnEscapePressed, EscapeInputAction);

            base.OnExit();
        }
    }
}
