// Stop trigger sensor: the vehicle enters a stop line trigger facing its way (within the allowed angle) and leaves it.
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Sensor
{
    [Serializable]
    public class StopTriggerSensor : SightSensor
    {
        [SerializeField] private string stopTriggerTag = "StopTrigger";
        [SerializeField] private float enterDistance = 2f;
        [SerializeField] private float maxEnterAngle = 45f;

        private object current;

        public event Action onStopTriggerEnterFromRightAngle;
        public event Action onStopTriggerExit;

        public void Init(IEnumerable<SightStimulus> sightStimuli)
        {
            this.sightStimuli = sightStimuli;
        }

        protected override void Sense()
        {
            var inside = sightStimuli.FirstOrDefault(stimulus => Matches(stimulus, stopTriggerTag) && stimulus.distance <= enterDistance);
            if (inside == null)
            {
                if (current != null)
                {
                    current = null;
                    onStopTriggerExit?.Invoke();
                }
                return;
            }
            if (current != null && current.Equals(inside.Source)) return;
            current = inside.Source;
            if (inside.YAngleDiff() <= maxEnterAngle && Vector3.Angle(inside.Transform.forward, inside.direction) <= maxEnterAngle)
                onStopTriggerEnterFromRightAngle?.Invoke();
        }
    }
}
