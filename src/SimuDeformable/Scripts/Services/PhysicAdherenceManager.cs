using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;

// The project's road grip manager for the user vehicle: degraded asphalt or icy adherence lowers the friction of the
// vehicle's wheels; the original friction comes back when the modifier is removed.
namespace TellaDor.Services
{
    public class PhysicAdherenceManager : MonoBehaviour
    {
        private const float BadAdherenceFactor = 0.6f;

        private IVehicleService vehicleService;
        private readonly Dictionary<WheelCollider, WheelFrictionCurve[]> original = new Dictionary<WheelCollider, WheelFrictionCurve[]>();

        public bool IsBadAdherence { get; private set; }

        public void Init(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
        }

        public void BadAdherence()
        {
            if (IsBadAdherence)
                return;
            IsBadAdherence = true;
            enabled = true;

            original.Clear();
            foreach (WheelCollider wheel in Wheels())
            {
                original[wheel] = new[] { wheel.forwardFriction, wheel.sidewaysFriction };
                wheel.forwardFriction = Scaled(wheel.forwardFriction, BadAdherenceFactor);
                wheel.sidewaysFriction = Scaled(wheel.sidewaysFriction, BadAdherenceFactor);
            }
        }

        public void OriginalAdhenrence()
        {
            if (!IsBadAdherence)
                return;
            IsBadAdherence = false;
            enabled = false;

            foreach (KeyValuePair<WheelCollider, WheelFrictionCurve[]> pair in original)
            {
                if (pair.Key == null)
                    continue;
                pair.Key.forwardFriction = pair.Value[0];
                pair.Key.sidewaysFriction = pair.Value[1];
            }
            original.Clear();
        }

        private IEnumerable<WheelCollider> Wheels()
        {
            if (vehicleService == null || vehicleService.MainVehicle == null || vehicleService.MainVehicle.Model3D == null)
                return new WheelCollider[0];
            return vehicleService.MainVehicle.Model3D.GetComponentsInChildren<WheelCollider>(true);
        }

        private static WheelFrictionCurve Scaled(WheelFrictionCurve curve, float factor)
        {
            curve.stiffness *= factor;
            return curve;
        }
    }
}
