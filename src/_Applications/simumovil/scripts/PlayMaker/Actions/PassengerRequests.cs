/*
 * Sends TransitionEvent when the passengers service reports a request for the configured
 * passengerType. It watches unboard requests when passengerEvent is StopRequest, and boarding
 * start when it is UploadRequest. The same switch picks the event to unsubscribe in OnExit.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using TellaDor.Services;
using TellaDor.Services.Passengers;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Passengers")]
    [Tooltip("Passenger Requests from PI events")]
    public class PassengerRequests : FsmStateAction
    {
        public FsmEvent TransitionEvent;
        /// <summary>
        /// Chooses the single service event this state listens to. A value not handled by the
        /// switch subscribes to nothing.
        /// </summary>
        public PassengerEvent passengerEvent;
        public PassengerType passengerType;

        [Zenject.InjectOptional]
        private IPassengersService passengersService;

        public override void OnEnter()
        {
            if (ObjectUtil.IsNull(passengersService))
                return;

            switch (passengerEvent)
            {
                case PassengerEvent.StopRequest:
                    passengersService.OnUnboardPassengersRequest += OnPassengersRequest;
                    break;
                case PassengerEvent.UploadRequest:
                    // UploadRequest listens to OnBoardingStart rather than a request event, so it
                    // reacts when boarding begins.
                    passengersService.OnBoardingStart += OnPassengersRequest;
                    break;
            }
        }

        private void OnPassengersRequest(PassengerType passenger)
        {
            // A request for any type other than passengerType is ignored, for example Common when
            // passengerType is set otherwise.
            if (passenger.Equals(passengerType) &&
                ObjectUtil.IsNotNull(TransitionEvent))
                Fsm.Event(TransitionEvent);
        }

        public override void OnExit()
        {
            if (ObjectUtil.IsNull(passengersService))
                return;

            // passengerEvent has to stay the same between enter and exit for this switch to remove
            // the handler that OnEnter added.
            switch (passengerEvent)
            {
                case PassengerEvent.StopRequest:
                    passengersService.OnUnboardPassengersRequest -= OnPassengersRequest;
                    break;
                case PassengerEvent.UploadRequest:
                    passengersService.OnBoardingStart -= OnPassengersRequest;
                    break;
            }
        }
    }
}
