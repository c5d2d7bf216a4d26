/*
 * Steers the motorcycle from one configurable axis by writing its value to
 * IMotorcycleLean.SteerInput.
 */
using System;
using TellaDor.Services;
using VehiclePhysics;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class MotorBikeHandleBarInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int inputActionId;

        [ConstPopup(typeof(InputData))]
        public int axisId;

        private IMotorcycleLean _leanController;

        public override void Init(Vehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
            _leanController = v.GetInteriorComponent<IMotorcycleLean>();
        }

        /// <summary>
        /// Runs in FixedUpdate, so the steer value is refreshed once per physics step rather than
        /// once per frame.
        /// </summary>
        public override void FixedUpdate()
        {
            var value = inputService.GetAxis(inputActionId);
            _leanController.SteerInput = value;
        }
    }
}
