/*
 * Watches one passenger flow until it ends. Depending on passengerEvent, it listens for unboarding
 * or boarding completion of passengerType and then sends FlowFinishedEvent. While the state runs
 * it also checks the main vehicle's speed, on entry and on every update. It sends InfractionEvent
 * when the bus moves faster than 1 km/h, so the flow is expected to happen with the bus stopped.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using TellaDor.Services;
using TellaDor.Services.Passengers;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Passengers")]
    [Tooltip("Transition if passenger flow finish")]
    public class PassengersFlowEnd : FsmStateAction
    {
        public FsmEvent FlowFinishedEvent;
        public FsmEvent InfractionEvent;
        public PassengerEvent passengerEvent;
        public PassengerType passengerType;

        private IPassengersService passengersService;
        private IVehicleService vehicleService;

        private IVehicle query;

        [Zenject.Inject]
        public void PostInject([Zenject.InjectOptional]IPassengersService pService, IVehicleService vService)
        {
            passengersService = pService;
            vehicleService = vService;
        }

        public override void OnEnter()
        {
            // Without a passengers service the action returns before the first speed check, so the
            // entry check does not raise an infraction either.
            if (ObjectUtil.IsNull(passengersService))
                return;

            switch (passengerEvent)
            {
                case PassengerEvent.StopRequest:
                    passengersService.OnUnboardingCompleted += OnEventEnd;
                    break;
                case PassengerEvent.UploadRequest:
                    passengersService.OnBoardingCompleted += OnEventEnd;
                    break;
            }

            IsMoving();
        }

        private void IsMoving()
        {
            // Speeds up to 1 km/h count as stopped. For example, 0.8 km/h passes, while 1.2 km/h
            // sends InfractionEvent.
            if (vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour() > 1f)
            {
                if(ObjectUtil.IsNotNull(InfractionEvent))
                {
                    Fsm.Event(InfractionEvent);
                }
            }
        }

        public override void OnUpdate()
        {
            // Re-checked every frame, so InfractionEvent is sent again on later frames until the
            // FSM moves out of this state.
            IsMoving();
        }

        private void OnEventEnd(PassengerType passenger)
        {
            // Completion for another passenger type is ignored.
            if (passengerType.Equals(passenger) &&
                ObjectUtil.IsNotNull(FlowFinishedEvent))
            {
                Fsm.Event(FlowFinishedEvent);
            }
        }

        public override void OnExit()
        {
            if (ObjectUtil.IsNull(passengersService))
                return;

            switch (passengerEvent)
            {
                case PassengerEvent.StopRequest:
                    passengersService.OnUnboardingCompleted -= OnEventEnd;
                    break;
                case PassengerEvent.UploadRequest:
                    passengersService.OnBoardingCompleted -= OnEventEnd;
                    break;
            }
        }
    }
}
