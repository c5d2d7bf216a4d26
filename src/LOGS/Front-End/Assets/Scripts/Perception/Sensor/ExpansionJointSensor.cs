// Expansion joint sensor: a bridge expansion joint seen just ahead of the vehicle; tells when one comes and goes.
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
    public class ExpansionJointSensor : SightSensor
    {
        public event Action<bool> OnActivation;

        public bool ExpasionJointDetected { get; private set; }

        private IVehicleService vehicleService;

        public void Init(IEnumerable<SightStimulus> sightStimuli, IVehicleService vehicleService)
        {
            this.sightStimuli = sightStimuli;
            this.vehicleService = vehicleService;
        }

        protected override void Sense()
        {
            bool detected = VisibleInRange.Any(stimulus => Matches(stimulus, Tags.ExpansionJoint) && stimulus.LocalPosition.z >= 0f);
            if (detected == ExpasionJointDetected) return;
            ExpasionJointDetected = detected;
            OnActivation?.Invoke(detected);
        }
    }
}
