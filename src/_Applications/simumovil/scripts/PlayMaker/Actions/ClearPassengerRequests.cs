/*
 * Sends ClearRequestsEvent once the passengers service has no request left. The check runs each
 * time requests are released, or a boarding or unboarding completes, while the state is active.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using TellaDor.Services;
using TellaDor.Services.Passengers;

namespace TellaDor.PlayMaker.Actions
{
    [Tooltip("Reset passenger requests")]
    [ActionCategory("Passengers")]
    public class ClearPassengerRequests : FsmStateAction
    {
        [Zenject.InjectOptional]
        private IPassengersService passengersService;
        public FsmEvent ClearRequestsEvent;

        public override void OnEnter()
        {
            if (ObjectUtil.IsNull(passengersService))
                return;

            // Each subscription binds to whichever OnReleaseEvent overload matches that event's
            // signature, so all four end in the same check.
            passengersService.OnReleaseAllPassengersRequests += OnReleaseEvent;
            passengersService.OnReleaseUnboardPassengersRequest += OnReleaseEvent;
            passengersService.OnUnboardingCompleted += OnReleaseEvent;
            passengersService.OnBoardingCompleted += OnReleaseEvent;
        }

        private void OnReleaseEvent()
        {
            // The PassengerType passed here plays no part in the check; only AnyRequest decides.
            OnReleaseEvent(PassengerType.Common);
        }

        private void OnReleaseEvent(PassengerType passenger)
        {
            // A transition happens only when nothing is pending. For example, releasing an unboard
            // request while a boarding request remains does nothing.
            if (!passengersService.AnyRequest() &&
                ObjectUtil.IsNotNull(ClearRequestsEvent))
            {
                Fsm.Event(ClearRequestsEvent);
            }
        }

        public override void OnExit()
        {
            if (ObjectUtil.IsNull(passengersService))
                return;

            passengersService.OnReleaseAllPassengersRequests -= OnReleaseEvent;
            passengersService.OnReleaseUnboardPassengersRequest -= OnReleaseEvent;
            passengersService.OnUnboardingCompleted -= OnReleaseEvent;
            passengersService.OnBoardingCompleted -= OnReleaseEvent;
        }
    }
}
