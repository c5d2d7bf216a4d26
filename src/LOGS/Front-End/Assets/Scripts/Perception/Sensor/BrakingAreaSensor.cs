// Emergency braking area sensor: tells when the user's vehicle is decelerating inside an emergency braking area and when that ends.
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Stimulus;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;

namespace Perception.Sensor
{
    [Serializable]
    public class BrakingAreaSensor : SightSensor
    {
        [SerializeField] private string brakingAreaTag = "BrakingArea";
        [SerializeField] private float insideDistance = 5f;

        private IVehicleService vehicleService;
        private float lastSpeed;
        private bool decelerating;

        public event Action<bool> OnVehicleDecelerating;

        public void Init(IEnumerable<SightStimulus> sightStimuli, IVehicleService vehicleService)
        {
            this.sightStimuli = sightStimuli;
            this.vehicleService = vehicleService;
        }

        protected override void Sense()
        {
            var main = vehicleService?.MainVehicle;
            float speed = main != null && main.Dynamics != null && main.Dynamics.VehicleBase != null && main.Dynamics.VehicleBase.cachedRigidbody != null
                ? main.Dynamics.VehicleBase.cachedRigidbody.velocity.magnitude
                : 0f;
            bool inside = sightStimuli.Any(stimulus => Matches(stimulus, brakingAreaTag) && stimulus.distance <= insideDistance);
            bool now = inside && speed < lastSpeed;
            lastSpeed = speed;
            if (now == decelerating) return;
            decelerating = now;
            OnVehicleDecelerating?.Invoke(now);
        }
    }
}
