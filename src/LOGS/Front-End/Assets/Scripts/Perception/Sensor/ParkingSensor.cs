// Parking sensor: while reverse is engaged, measures the free distance behind the user's vehicle from its left and right rear corners.
using System;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;

namespace Perception.Sensor
{
    [Serializable]
    public class ParkingSensor : SensorBase
    {
        [SerializeField] private float maxDistance = 2.5f;
        [SerializeField] private float rayHeight = 0.5f;
        [SerializeField] private LayerMask layers = Physics.DefaultRaycastLayers;

        private IVehicleService vehicleService;

        public event Action<bool> onActivation;

        public bool isActivated;
        public bool isEntity;
        public float minDistanceLeft;
        public float minDistanceRight;
        public float minDistance;
        public float relativeDistance;
        public int leftRightComparer;

        public void Init(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
        }

        protected override void Sense()
        {
            var main = vehicleService?.MainVehicle;
            var dynamics = main?.Dynamics;
            var vehicleBase = dynamics?.VehicleBase;
            if (vehicleBase == null) return;

            bool reverse = vehicleBase.data.Get(Channel.Vehicle, VehicleData.GearboxGear) < 0;
            if (reverse != isActivated)
            {
                isActivated = reverse;
                onActivation?.Invoke(reverse);
            }
            if (!isActivated)
            {
                isEntity = false;
                return;
            }

            var size = dynamics.VehicleSizeQuery;
            Transform t = vehicleBase.transform;
            Vector3 back = size.LocalBackPosition + Vector3.up * rayHeight;
            Vector3 half = Vector3.right * (size.Width * 0.5f);
            minDistanceLeft = Cast(t.TransformPoint(back - half), -t.forward);
            minDistanceRight = Cast(t.TransformPoint(back + half), -t.forward);
            minDistance = Mathf.Min(minDistanceLeft, minDistanceRight);
            isEntity = minDistance < maxDistance;
            relativeDistance = maxDistance > 0f ? Mathf.Clamp01(minDistance / maxDistance) : 1f;
            leftRightComparer = Mathf.Approximately(minDistanceLeft, minDistanceRight) ? 0 : (minDistanceLeft < minDistanceRight ? -1 : 1);
        }

        private float Cast(Vector3 from, Vector3 direction)
        {
            return Physics.Raycast(from, direction, out RaycastHit hit, maxDistance, layers, QueryTriggerInteraction.Ignore)
                ? hit.distance
                : maxDistance;
        }
    }
}
