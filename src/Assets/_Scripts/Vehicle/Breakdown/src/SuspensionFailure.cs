// A broken suspension: the front wheel's suspension gives way and that corner of the vehicle sinks by the serialized distance.
using TellaDor.Vehicles;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class SuspensionFailure : WheelBreakdown
    {
        [SerializeField]
        private float sinkDistance = 0.12f;

        private Transform wheel;
        private Vector3 normalLocalPosition;

        public override Id Id => Id.SuspensionFailure;

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            GetWheelIndex(0, VehicleBase.WheelPos.Default);
            wheel = GetWheel().transform;
            normalLocalPosition = wheel.localPosition;
        }

        public override void Break()
        {
            wheel.localPosition = normalLocalPosition + Vector3.up * sinkDistance;
            base.Break();
        }

        public override void Repair()
        {
            wheel.localPosition = normalLocalPosition;
            base.Repair();
        }
    }
}
