// Base of the sensors that look at the seen stimuli (cones, power lines, joints...): the visible ones within range.
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Sensor
{
    [Serializable]
    public abstract class SightSensor : SensorBase
    {
        [SerializeField] protected float range = 30f;

        protected IEnumerable<SightStimulus> sightStimuli = Enumerable.Empty<SightStimulus>();

        protected IEnumerable<SightStimulus> VisibleInRange =>
            sightStimuli.Where(stimulus => stimulus.isVisible && stimulus.distance <= range);

        // A stimulus matches by its tag, or by its Unity tag or name when the sensor looks for one.
        protected static bool Matches(SightStimulus stimulus, Tags tag)
        {
            return stimulus.HasTag(tag);
        }

        protected static bool Matches(SightStimulus stimulus, string unityTagOrName)
        {
            var t = stimulus.Transform;
            if (ObjectUtil.IsNull(t)) return false;
            return t.CompareTag(unityTagOrName) || t.name.IndexOf(unityTagOrName, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
