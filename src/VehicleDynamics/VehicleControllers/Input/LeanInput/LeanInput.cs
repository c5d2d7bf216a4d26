/*
 * Each Update copies the seat-sensor axis and the inclinometer axis into the matching properties
 * of the IMotorcycleLean component.
 */
using System;
using TellaDor.Services;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class LeanInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int leanBasedOnSeatSensorsId = 230;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int leanBasedOnInclinometerId = 384;
        /// <summary>
        /// Public copy of the inclinometer axis from the latest Update, for reading from outside.
        /// The controller gets its own read of the same action.
        /// </summary>
        public float inclinometerValue;

        private IMotorcycleLean leanController;
        public override void Init(Vehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
            leanController = v.GetInteriorComponent<IMotorcycleLean>();
        }
        public override void Update()
        {
            inclinometerValue = inputService.GetAxis(leanBasedOnInclinometerId);
            float leanBaseOnSeatSensors = inputService.GetAxis(leanBasedOnSeatSensorsId);
            leanController.LeanBasedOnSeatSensors = leanBaseOnSeatSensors;

            float leanBasedOnInclinometer = inputService.GetAxis(leanBasedOnInclinometerId);
            leanController.LeanBasedOnInclinometer = leanBasedOnInclinometer;
        }
    }
}
