// The inclinometer of a pickup: the vehicle's roll and pitch in degrees and the limits shown beside them.
using UnityEngine;

namespace VehicleDynamics
{
    public class InclinometerController : IInclinometer
    {
        private const float MAX_ROLLING = 35f;
        private const float MAX_PITCHING = 40f;

        private readonly Transform vehicleTransform;

        private InclinometerController(Transform vehicleTransform)
        {
            this.vehicleTransform = vehicleTransform;
        }

        // Only pickups (vehicles fitted with chains) carry an inclinometer.
        public static InclinometerController CreateIfPickup(Vehicle vehicle)
        {
            if (vehicle.GetComponent<Chains>() == null || vehicle.VehicleBase == null) return null;
            return new InclinometerController(vehicle.VehicleBase.transform);
        }

        public float Rolling => SignedAngle(vehicleTransform.localEulerAngles.z);

        public float Pitching => SignedAngle(vehicleTransform.localEulerAngles.x);

        public float MaxRolling => MAX_ROLLING;

        public float MaxPitching => MAX_PITCHING;

        private static float SignedAngle(float degrees)
        {
            degrees %= 360f;
            return degrees > 180f ? degrees - 360f : degrees;
        }
    }
}
