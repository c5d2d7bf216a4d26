/*
 * Weakens a two-wheeled vehicle's brakes by scaling its maxBrakeTorque. Setup requires a
 * VPTwoWheelController and records the normal torque. Break multiplies that torque by
 * brakeEffectiveness, and Repair writes the recorded value back.
 */
using TellaDor.Vehicles;
using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class FrontBrakeFailure : Breakdown
    {
        /// <summary>
        /// Fraction of normal torque kept while broken: 0 removes braking entirely, and 0.4 with a
        /// normal torque of 1000 leaves 400.
        /// </summary>
        [SerializeField, Range(0, 1)]
        private float brakeEffectiveness = 0;

        private float brakeNormalValue;

        private VPTwoWheelController motorcycle;

        public override Id Id
        {
            get
            {
                return Id.FrontBrakeFailure;
            }
        }

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            Assert.IsTrue(vehicleBase is VPTwoWheelController);
            motorcycle = vehicleBase as VPTwoWheelController;
            // The torque is recorded only once here, so Repair overwrites any change made to it
            // after Setup.
            brakeNormalValue = motorcycle.brakes.maxBrakeTorque;
        }

        public override void Break()
        {
            SetBrakeTorque(brakeNormalValue * brakeEffectiveness);
            base.Break();
        }

        public override void Repair()
        {
            SetBrakeTorque(brakeNormalValue);
            base.Repair();
        }

        private void SetBrakeTorque(float newValue)
        {
            motorcycle.brakes.maxBrakeTorque = newValue;
        }
    }
}
