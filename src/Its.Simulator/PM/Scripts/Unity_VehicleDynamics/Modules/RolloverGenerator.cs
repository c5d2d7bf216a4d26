/*
 * Adds torque about the vehicle's local z axis while its roll is at or past maxRoll.
 * SetVehiclePhysics must supply the vehicle before FixedUpdate runs, because FixedUpdate reads it
 * without a check. The limit is entered in degrees and compared in radians against the roll read
 * each physics step.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class RolloverGenerator : MonoBehaviour, IVehiclePhysicsReliant
    {
        [SerializeField]
        private float acceleration = 3;

        [Range(0, 90)]
        [SerializeField]
        private float maxRoll = 10;

        private float roll;
        private bool rollWarning;

        private VehicleBase vehicle;

        public void FixedUpdate()
        {
            // For example, the default 10 degrees becomes about 0.1745 radians.
            float maxInRadians = maxRoll * Mathf.Deg2Rad;
            roll = QuaternionUtils.GetRoll(vehicle.transform.localRotation);
            CalculateRollWarning(maxInRadians);
            if (rollWarning)
            {
                // The torque's sign follows the sign of the current roll, and
                // ForceMode.Acceleration applies it regardless of the body's mass.
                vehicle.cachedRigidbody.AddRelativeTorque(0, 0, Mathf.Sign(roll) * acceleration, ForceMode.Acceleration);
            }
        }

        private void CalculateRollWarning(float maxInRadians)
        {
            this.rollWarning = Mathf.Abs(roll) >= maxInRadians;
        }

        public void SetVehiclePhysics(VehicleBase v)
        {
            this.vehicle = v;
        }
    }
}
