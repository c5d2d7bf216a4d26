/*
 * Sends an infraction event while the perception controller reports a change toward the left or
 * right lane and the remembered blinker side does not match it. Blinker states arrive through data
 * bus change callbacks, which are subscribed in onServiceReady or in OnEnter when the vehicle is
 * already ready and removed in OnExit. isSubscribedToBus guards against subscribing twice. Each
 * OnUpdate checks the lane change first and refreshes the remembered side afterwards, so a check
 * sees the side as the previous frame left it.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Perception;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback when exists a lane change")]
    public class CheckLaneChange : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send when there is a infraction.")]
        public FsmEvent sendInfractionEvent;

        bool startCrossing;

        public enum BlinkerStatus
        {
            Initial,
            None,
            Left,
            Right
        }

        [Tooltip("Blinker status when start crossing")]
        public BlinkerStatus blinkerInitialStatus = BlinkerStatus.Initial;

        /// <summary>
        /// Last side whose blinker was switched on. Switching a blinker off does not change it;
        /// only UpdateBlinkerStatus resets it to None.
        /// </summary>
        BlinkerStatus blinkerStatus = BlinkerStatus.None;

        [Tooltip("Blinkers Status refresh time")]
        public float refreshTime = 3.5f;

        private TellaDor.Services.IDataBusService databus;
        private IVehicleService vehicleService;
        private IVehiclePerceptionController vehiclePerception;

        private bool _activeLeftBlinkerLight;
        private bool _activeRightBlinkerLight;

        /// <summary>
        /// Time.time of the latest update in which a blinker was on; only OnUpdate writes it.
        /// </summary>
        private float _CurrentStatusTime;

        private bool isSubscribedToBus;

        [Inject]
        public void PostInject(
            IVehicleService _vehicleService,
            TellaDor.Services.IDataBusService dataBusService
            )
        {
            vehicleService = _vehicleService;            
            vehicleService.SubscribeVehicleReady(onServiceReady);
            databus = dataBusService;
        }

        private void onServiceReady()
        {
            vehiclePerception = vehicleService.MainVehicle.PerceptionController;
            SubscribeToBus();
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // Subscribes here as well when the vehicle is already ready, and the flag in
            // SubscribeToBus keeps a second call from adding handlers twice.
            if (vehicleService.IsServiceReady)
                SubscribeToBus();
        }

        private void SubscribeToBus()
        {
            if (ObjectUtil.IsNotNull(databus) && !isSubscribedToBus)
            {
                databus.SubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, UpdateLeftBlinkerStatus);
                databus.SubscribeOnChangeValue(DataBusKey.RightBlinkerLights, UpdateRightBlinkerStatus);
                isSubscribedToBus = true;
            }
        }

        private void UnsubscribeToBus()
        {
            if (ObjectUtil.IsNotNull(databus) && isSubscribedToBus)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, UpdateLeftBlinkerStatus);
                databus.UnsubscribeOnChangeValue(DataBusKey.RightBlinkerLights, UpdateRightBlinkerStatus);
                isSubscribedToBus = false;
            }
        }

        public override void OnUpdate()
        {
            // Nothing runs until onServiceReady has cached the perception controller.
            if (ObjectUtil.IsNull(vehiclePerception)) return;
            CheckCorrectLaneChange();
            UpdateBlinkerStatus();
        }

        public override void OnExit()
        {
            base.OnExit();
            UnsubscribeToBus();
        }

        private void UpdateBlinkerStatus()
        {
            if (!_activeLeftBlinkerLight && !_activeRightBlinkerLight)
            {
                // Example with refreshTime 3.5: a right blinker last seen on at t=20 keeps
                // blinkerStatus at Right through t=23.5, so a right lane change then is accepted.
                // From about t=23.5 onward the status is None, and the same change sends the
                // event.
                if (Time.time - _CurrentStatusTime > refreshTime)
                {
                    blinkerStatus = BlinkerStatus.None;
                }
            }
            else
            {
                _CurrentStatusTime = Time.time;
            }
        }

        private void UpdateLeftBlinkerStatus(DataBusObject dataBusObject)
        {
            if (ObjectUtil.IsNotNull(dataBusObject))
            {
                // The value is cast to bool and taken only when the object's Id matches the left
                // key; otherwise the previous state is kept.
                _activeLeftBlinkerLight = dataBusObject.Id.Equals(DataBusKey.LeftBlinkerLights) ? (bool)dataBusObject.Value : _activeLeftBlinkerLight;
                if (_activeLeftBlinkerLight)
                    blinkerStatus = BlinkerStatus.Left;
            }
        }

        private void UpdateRightBlinkerStatus(DataBusObject dataBusObject)
        {
            if (ObjectUtil.IsNotNull(dataBusObject))
            {
                // Same rule for the right key; turning the blinker off updates only the flag, not
                // blinkerStatus.
                _activeRightBlinkerLight = dataBusObject.Id.Equals(DataBusKey.RightBlinkerLights) ? (bool)dataBusObject.Value : _activeRightBlinkerLight;
                if (_activeRightBlinkerLight)
                    blinkerStatus = BlinkerStatus.Right;
            }
        }

        private void CheckStartCrossing()
        {
            if (vehiclePerception.startCrossing && !startCrossing)
            {
                startCrossing = true;
            }
        }

        private void CheckBlinkerCrossing()
        {
            if (blinkerInitialStatus == BlinkerStatus.Initial)
            {
                DataBusObject myDataBusObject;

                if (databus.TryRead(DataBusKey.RightBlinkerLights, out myDataBusObject) && (bool)myDataBusObject.Value)
                    blinkerInitialStatus = BlinkerStatus.Right;
                else if (databus.TryRead(DataBusKey.LeftBlinkerLights, out myDataBusObject) && (bool)myDataBusObject.Value)
                    blinkerInitialStatus = BlinkerStatus.Left;
                else
                    blinkerInitialStatus = BlinkerStatus.None;
            }
        }

        private void CheckCorrectLaneChange()
        {
            // Fires whenever perception reports the change and blinkerStatus is anything other
            // than the matching side. It fires again on each update while the flag stays set, and
            // left is checked before right.
            if (vehiclePerception.changeToLeftLane && (!_activeLeftBlinkerLight && blinkerStatus == BlinkerStatus.None || blinkerStatus != BlinkerStatus.Left))
            {
                Fsm.Event(eventTarget, sendInfractionEvent);
            }
            else if (vehiclePerception.changeToRightLane && (!_activeRightBlinkerLight && blinkerStatus == BlinkerStatus.None || blinkerStatus != BlinkerStatus.Right))
            {
                Fsm.Event(eventTarget, sendInfractionEvent);
            }
        }
    }
}
