// Bus stop sensor: the bus stops the bus perceives: detected, nearby, entered (stopped at it) or missed (passed without stopping).
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Stimulus;
using TellaDor.Services;
using TellaDor.Services.Passengers;
using UnityEngine;
using VehicleDynamics;

namespace Perception.Sensor
{
    [Serializable]
    public class BusStopSensor : SensorBase
    {
        [SerializeField] private float detectionDistance = 150f;
        [SerializeField] private float nearbyDistance = 50f;
        [SerializeField] private float enterDistance = 10f;
        [SerializeField] private float stoppedSpeed = 1f;

        private IEnumerable<BusStopStimulus> busStops = Enumerable.Empty<BusStopStimulus>();
        private IVehicleService vehicleService;
        private readonly HashSet<object> detected = new HashSet<object>();
        private readonly HashSet<object> nearby = new HashSet<object>();
        private readonly HashSet<object> entered = new HashSet<object>();

        public event Action<BusStopPassengersDescriptor> OnBusStopNearby;
        public event Action<BusStopPassengersDescriptor> OnBusStopDetected;
        public event Action<BusStopPassengersDescriptor> OnBusStopMissing;
        public event Action<BusStopPassengersDescriptor> OnBusStopEnter;

        public bool BusStopDetected { get; private set; }

        public void Init(IEnumerable<BusStopStimulus> busStops, IVehicleService vehicleService)
        {
            this.busStops = busStops;
            this.vehicleService = vehicleService;
        }

        // The nearest visible bus stop ahead of the bus.
        public BusStopPassengersDescriptor GetNextBusStop()
        {
            var next = busStops.Where(stop => stop.isVisible && IsAhead(stop))
                .OrderBy(stop => stop.distance)
                .FirstOrDefault();
            return next != null ? Descriptor(next) : null;
        }

        protected override void Sense()
        {
            float speed = Speed();
            BusStopDetected = false;
            foreach (var stop in busStops.ToList())
            {
                object key = stop.Source;
                var descriptor = Descriptor(stop);
                if (stop.isVisible && stop.distance <= detectionDistance)
                {
                    BusStopDetected = true;
                    if (IsAhead(stop) && detected.Add(key)) OnBusStopDetected?.Invoke(descriptor);
                }
                if (stop.distance <= nearbyDistance && IsAhead(stop) && nearby.Add(key))
                    OnBusStopNearby?.Invoke(descriptor);
                if (stop.distance <= enterDistance && speed <= stoppedSpeed && entered.Add(key))
                    OnBusStopEnter?.Invoke(descriptor);

                // Left behind after coming near without stopping at it.
                if (nearby.Contains(key) && !IsAhead(stop) && stop.distance > enterDistance)
                {
                    if (!entered.Contains(key)) OnBusStopMissing?.Invoke(descriptor);
                    nearby.Remove(key);
                    entered.Remove(key);
                    detected.Remove(key);
                }
            }
        }

        private float Speed()
        {
            var vehicleBase = vehicleService?.MainVehicle?.Dynamics?.VehicleBase;
            return vehicleBase != null && vehicleBase.cachedRigidbody != null ? vehicleBase.cachedRigidbody.velocity.magnitude : 0f;
        }

        private bool IsAhead(BusStopStimulus stop)
        {
            var vehicleBase = vehicleService?.MainVehicle?.Dynamics?.VehicleBase;
            if (vehicleBase == null) return true;
            return Vector3.Dot(stop.Position - vehicleBase.transform.position, vehicleBase.transform.forward) >= 0f;
        }

        private static BusStopPassengersDescriptor Descriptor(BusStopStimulus stop)
        {
            var t = stop.Source as Transform;
            return ObjectUtil.IsNotNull(t) ? t.GetComponentInParent<BusStopPassengersDescriptor>() : null;
        }
    }
}
