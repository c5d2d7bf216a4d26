// Railway sensor: the vehicle is at a railway (tracks or rolling stock seen within range).
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Sensor
{
    [Serializable]
    public class RailwaySensor : SightSensor
    {
        [SerializeField] private string railwayTag = "Railway";

        public bool RailwayDetected { get; private set; }

        public void Init(IEnumerable<SightStimulus> sightStimuli)
        {
            this.sightStimuli = sightStimuli;
        }

        protected override void Sense()
        {
            RailwayDetected = VisibleInRange.Any(stimulus =>
                Matches(stimulus, railwayTag) || Matches(stimulus, Tags.Locomotive) ||
                Matches(stimulus, Tags.Wagon) || Matches(stimulus, Tags.Train));
        }
    }
}
