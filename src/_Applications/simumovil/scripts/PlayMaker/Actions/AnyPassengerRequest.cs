/*
 * Moves the FSM on with TransitionEvent whenever the passengers service has a boarding or
 * unboarding request. This happens at once on entry if one is already pending, otherwise when
 * either request event fires while the state is active.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.Services.Passengers;

namespace TellaDor.PlayMaker.Actions
{
    [HutongGames.PlayMaker.Tooltip("Transition if it exists requests")]
    [ActionCategory("Passengers")]
    public class AnyPassengerRequest : FsmStateAction
    {
        public FsmEvent TransitionEvent;

        /// <summary>
        /// Optional injection: without a passengers service the action neither subscribes nor
        /// transitions.
        /// </summary>
        [Zenject.InjectOptional]
        private IPassengersService passengersService;

        public override void OnEnter()
        {
            if (ObjectUtil.IsNull(passengersService))
                return;

            passengersService.OnUnboardPassengersRequest += OnRequest;
            passengersService.OnBoardPassengersRequest += OnRequest;

            // Checked after subscribing, so a request that arrives between the two steps is not
            // missed.
            if (passengersService.AnyRequest())
            {
                DoTransition();
            }
        }

        private void OnRequest(PassengerType passengerType)
        {
            DoTransition();
        }

        private void DoTransition()
        {
            // With no event assigned, requests leave the FSM in this state.
            if (TransitionEvent != null)
                Fsm.Event(TransitionEvent);
        }

        public override void OnExit()
        {
            if (ObjectUtil.IsNull(passengersService))
                return;

            passengersService.OnUnboardPassengersRequest -= OnRequest;
            passengersService.OnBoardPassengersRequest -= OnRequest;
        }
    }
}
