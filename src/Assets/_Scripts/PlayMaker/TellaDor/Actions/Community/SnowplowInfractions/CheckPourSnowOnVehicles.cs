/*
 * Sends an infraction event when a snowplow that is cutting into snow could throw it onto stopped
 * or parked vehicles. Once onServiceReady has cached the perception controller and plow, OnUpdate
 * first applies a blade-height test with a confirmation window. It then reads each blade's
 * throwing distance and asks perception whether entities with those tags lie within the
 * displacement angle and distances. _reportedAvailable lets one event out per continuous
 * detection; it is re-armed when the blades are out of the snow or no such vehicle is found.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Perception;
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using static TellaDor.Services.EnvironmentService.IEnvironmentComponents;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Snowplow Infractions")]
    [Tooltip("Gets feedback when snow is poured on vehicles")]
    public class CheckPourSnowOnVehicles : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [Tooltip("Snow displacement angle.")]
        public FsmVector2 SnowDisplacementAngle;

        [Tooltip("Negligible Hdif.")]
        public float negligibleHDif;

        [Tooltip("Distance from center of blade to end")]
        public float bladeOffset;

        [RequiredField]
        [Tooltip("The event to send when there is a infraction.")]
        public FsmEvent sendInfractionEvent;

        [Tooltip("Time needed to confirm that snow is not being removed.")]
        public float confirmationTime;

        private IVehiclePerceptionController _vehiclePerception;
        private IVehicleService _vehicleService;
        private TellaDor.Services.EnvironmentService.IEnvironmentComponents _environmentComponents;
        private ISnowPlow _snowPlow;
        /// <summary>
        /// Throwing distances of the blades, refreshed by GetSnowBow just before each perception
        /// query.
        /// </summary>
        private float _LeftSnowDisplacement;
        private float _RightSnowDisplacement;
        private bool _reportedAvailable;
        private bool _saveAffectedHeight;
        private float _possibleFalsePositiveTime;

        [Inject]
        public void PostInject(IVehicleService vehicleService,
            TellaDor.Services.EnvironmentService.IEnvironmentComponents environmentComponents)
        {
            _vehicleService = vehicleService;
            _environmentComponents = environmentComponents;
            _vehicleService.SubscribeVehicleReady(onServiceReady);
            _reportedAvailable = true;
        }

        private void onServiceReady()
        {
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
            _snowPlow = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISnowPlow>();
        }

        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override void OnUpdate()
        {
            if (ObjectUtil.IsNull(_environmentComponents.DeformableSurfaceEnvironment) || ObjectUtil.IsNull(_snowPlow))
                return;

            if (!IsShovelLowerThanTheSnow())
            {
                _reportedAvailable = true;
            }
            else
            {
                GetSnowBow();
                CheckTypeOfPerceivedEntityAndDistance();
            }
        }

        private void GetSnowBow()
        {
            _LeftSnowDisplacement = _snowPlow.LeftBlade.ThrowingDistance;
            _RightSnowDisplacement = _snowPlow.RightBlade.ThrowingDistance;
        }

        private bool IsShovelLowerThanTheSnow()
        {
            // Uses the higher of the two blade heights.
            var highestAffectedHeight = _snowPlow.LeftBlade.AffectedHeight;
            if (_snowPlow.RightBlade.AffectedHeight > highestAffectedHeight) highestAffectedHeight = _snowPlow.RightBlade.AffectedHeight;
            var HdifP = 0f;

            if (highestAffectedHeight > 0)
            {
                _saveAffectedHeight = true;
            }
            // A fall from positive to zero or less restarts the window during which heights count
            // as 0.
            if (_saveAffectedHeight && highestAffectedHeight <= 0)
            {
                _possibleFalsePositiveTime = Time.time;
                _saveAffectedHeight = false;
            }


            // Example: with confirmationTime 1.5 and the blades leaving the snow at t=4, the
            // result is 0 until t=5.5. After that, a height of 0.2 with negligibleHDif 0.1 returns
            // true. Because the timestamp starts at 0, heights are also ignored for the first
            // confirmationTime seconds.
            if (Time.time - _possibleFalsePositiveTime > confirmationTime)
                HdifP = highestAffectedHeight;
            return HdifP > negligibleHDif;
        }

        public override void OnExit()
        {
            base.OnExit();

        }

        private void CheckTypeOfPerceivedEntityAndDistance()
        {
            // The right distance is passed before the left, followed by bladeOffset; the angle
            // comes from the FsmVector2 value.
            if (_vehiclePerception.HasEntitiesOfTypesAround(new List<Tags> { Tags.VehicleStoppedOnRoad, Tags.ParkedVehicle }, SnowDisplacementAngle.Value, _RightSnowDisplacement, _LeftSnowDisplacement, bladeOffset))
            {
                if (_reportedAvailable)
                {
                    Fsm.Event(eventTarget, sendInfractionEvent);
                    _reportedAvailable = false;
                }
            }
            else
            {
                _reportedAvailable = true;
            }
        }
    }
}
