/*
 * Combines two ways of changing gear. Buttons in gearId set a manual gear directly and are polled
 * in Update, while four up and down buttons raise events that become GearboxStateMachine steps.
 * Step requests are dropped while the throttle is high, and Dispose removes the four subscriptions
 * made in Init.
 */
using System;
using TellaDor.Services;
using VehiclePhysics;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class SimpleGearInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int up = 46;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int down = 49;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int middleUp = 48;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int middleDown = 50;

        /// <summary>
        /// Each entry maps a button to the gear value passed to SetManualGear.
        /// </summary>
        public InputToValue[] gearId;

        private IGearbox gearbox;
        private IGearStateMachine gearboxStateMachine;
        private IVehicleInput vehicleInput;

        public override void Init(Vehicle v, IInputService inputService)
        {
            base.Init(v, inputService);

            gearbox = v.GetInteriorComponent<IGearbox>();
            gearboxStateMachine = v.GetInteriorComponent<IGearStateMachine>();
            vehicleInput = v.GetInteriorComponent<IVehicleInput>();

            inputService.SubscribeButtonPressed(OnGear, up);
            inputService.SubscribeButtonPressed(OnGear, middleUp);
            inputService.SubscribeButtonPressed(OnGear, middleDown);
            inputService.SubscribeButtonPressed(OnGear, down);
        }

        public override void Update()
        {
            // Every entry pressed this frame is applied in array order, so if two are pressed, the
            // later entry's gear is the one left set.
            for (int i = 0; i < gearId.Length; i++)
            {
                if (inputService.GetButtonDown(gearId[i].actionId))
                {
                    gearbox.SetManualGear(gearId[i].value);
                }
            }
        }

        private void OnGear(InputEventData obj)
        {
            if (HasThrottleBlocking()) return;
            GearboxStateMachine.Event gearboxEvent;
            if (obj.GetActionId() == up)
            {
                gearboxEvent = GearboxStateMachine.Event.FullUp;
            }
            else if (obj.GetActionId() == middleUp)
            {
                gearboxEvent = GearboxStateMachine.Event.MiddleUp;
            }
            else if (obj.GetActionId() == middleDown)
            {
                gearboxEvent = GearboxStateMachine.Event.MiddleDown;
            }
            else
            {
                gearboxEvent = GearboxStateMachine.Event.FullDown;
            }

            gearboxStateMachine.NextGear(gearboxEvent);
        }

        private bool HasThrottleBlocking()
        {
            // A throttle above 0.7 blocks the step: at 0.8 a press is ignored, while at exactly
            // 0.7 it goes through.
            if (vehicleInput.Throttle() > 0.7f)
                return true;
            return false;
        }

        public override void Dispose()
        {
            // gearbox is set only by Init, so a null here means the buttons were never subscribed.
            if (gearbox != null)
            {
                inputService.UnsubscribeButtonPressed(OnGear, up);
                inputService.UnsubscribeButtonPressed(OnGear, middleUp);
                inputService.UnsubscribeButtonPressed(OnGear, middleDown);
                inputService.UnsubscribeButtonPressed(OnGear, down);
            }
        }
    }
}
