/*
 * Sends FlowStartedEvent when unboarding (StopRequest) or boarding (UploadRequest) starts for
 * passengerType. It sends ResetRequestEvent when the passengers service releases all requests.
 * Both are watched only while the state is active.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using TellaDor.Services;
using TellaDor.Services.Passengers;

namespace TellaDor.PlayMaker.Actions
{
    [Tooltip("Transition if passenger flow started")]
    [ActionCategory("Passengers")]
    public class PassengersFlowStart : FsmStateAction
    {
        public FsmEvent FlowStartedEvent;
        /// <summary>
        /// Lets the FSM back out when all requests are released while this state is active.
        /// </summary>
        public FsmEvent ResetRequestEvent;
        public PassengerEvent passengerEvent;
        public PassengerType passengerType;

        [Zenject.InjectOptional]
        private IPassengersService passengersService;

        public override void OnEnter()
        {
            if (ObjectUtil.IsNull(passengersService))
                return;

            // The start event watched depends on passengerEvent. The release-all subscription
            // below is made in either case.
            switch (passengerEvent)
            {
                case PassengerEvent.StopRequest:
                    passengersService.OnUnboardingStart += OnEventStart;
                    break;
                case PassengerEvent.UploadRequest:
                    passengersService.OnBoardingStart += OnEventStart;
                    break;
            }

            passengersService.OnReleaseAllPassengersRequests += OnRemoveRequests;
        }

        private void OnRemoveRequests()
        {
            if(ObjectUtil.IsNotNull(ResetRequestEvent))
            {
                Fsm.Event(ResetRequestEvent);
            }
        }

        private void OnEventStart(PassengerType passenger)
        {
            // A start for another passenger type is ignored, for example boarding starting for
            // Common while passengerType is different.
            if (passengerType.Equals(passenger) &&
                ObjectUtil.IsNotNull(FlowStartedEvent))
            {
                Fsm.Event(FlowStartedEvent);
            }
        }

        public override void OnExit()
        {
            if (ObjectUtil.IsNull(passengersService))
                return;

            // Mirrors the OnEnter switch. passengerEvent has to stay the same while the state is
            // active for the handler to be removed.
            switch (passengerEvent)
            {
                case PassengerEvent.StopRequest:
                    passengersService.OnUnboardingStart -= OnEventStart;
                    break;
                case PassengerEvent.UploadRequest:
                    passengersService.OnBoardingStart -= OnEventStart;
                    break;
            }

            // Removed unconditionally, matching the unconditional subscription in OnEnter.
            passengersService.OnReleaseAllPassengersRequests -= OnRemoveRequests;
        }
    }
}
