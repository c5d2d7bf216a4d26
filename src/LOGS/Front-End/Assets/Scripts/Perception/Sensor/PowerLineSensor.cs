// Power line sensor: a power line seen within range of the vehicle (matched by its Unity tag or name).
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Sensor
{
    [Serializable]
    public class PowerLineSensor : SightSensor
    {
        [SerializeField] private string powerLineTag = "PowerLine";

        public bool PowerLineDetected { get; private set; }

        public void Init(IEnumerable<SightStimulus> sightStimuli)
        {
            this.sightStimuli = sightStimuli;
        }

        protected override void Sense()
        {
            PowerLineDetected = VisibleInRange.Any(stimulus => Matches(stimulus, powerLineTag));
        }
    }
}
