// Cone sensor: tells when the vehicle touches a traffic cone (a cone seen nearer than the collision distance).
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Sensor
{
    [Serializable]
    public class ConeSensor : SightSensor
    {
        [SerializeField] private float collisionDistance = 1.5f;

        private readonly HashSet<object> touched = new HashSet<object>();

        public event Action ConeCollision;

        public void Init(IEnumerable<SightStimulus> sightStimuli)
        {
            this.sightStimuli = sightStimuli;
        }

        // Each cone counts once while it stays close.
        protected override void Sense()
        {
            var close = sightStimuli.Where(stimulus => Matches(stimulus, Tags.Cone) && stimulus.distance <= collisionDistance)
                .Select(stimulus => stimulus.Source).ToList();
            touched.IntersectWith(close);
            foreach (var cone in close)
            {
                if (touched.Add(cone)) ConeCollision?.Invoke();
            }
        }
    }
}
