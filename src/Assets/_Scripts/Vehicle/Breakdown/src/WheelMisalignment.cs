// A misaligned wheel: the front wheel is turned (toe) by the serialized angle, so the vehicle pulls to one side.
using TellaDor.Vehicles;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class WheelMisalignment : WheelBreakdown
    {
        [SerializeField]
        private float toeDegrees = 3f;

        private Transform wheel;
        private Quaternion normalLocalRotation;

        public override Id Id => Id.WheelMisalignment;

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            GetWheelIndex(0, VehicleBase.WheelPos.Default);
            wheel = GetWheel().transform;
            normalLocalRotation = wheel.localRotation;
        }

        public override void Break()
        {
            wheel.localRotation = normalLocalRotation * Quaternion.Euler(0f, toeDegrees, 0f);
            base.Break();
        }

        public override void Repair()
        {
            wheel.localRotation = normalLocalRotation;
            base.Repair();
        }
    }
}
