// Proximity sensor: answers whether seen entities of some tags are around the vehicle, within an angle and distances, or nearer than a distance.
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Sensor
{
    [Serializable]
    public class ProximitySensor : SightSensor
    {
        public void Init(IEnumerable<SightStimulus> sightStimuli)
        {
            this.sightStimuli = sightStimuli;
        }

        protected override void Sense()
        {
        }

        private IEnumerable<SightStimulus> OfTypes(List<Tags> entityTag)
        {
            if (!enabled) return Enumerable.Empty<SightStimulus>();
            return sightStimuli.Where(stimulus => entityTag.Any(stimulus.HasTag));
        }

        // angle: (min, max) degrees from the vehicle's forward; right and left distances limit each side; offset moves the origin forward.
        public bool HasEntitiesOfTypesAround(List<Tags> entityTag, Vector2 angle, float distanceFromRight, float distanceFromLeft, float offset = 0f)
        {
            foreach (var stimulus in OfTypes(entityTag))
            {
                Vector3 local = stimulus.LocalPosition - new Vector3(0f, 0f, offset);
                float signedAngle = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
                float absAngle = Mathf.Abs(signedAngle);
                if (absAngle < angle.x || absAngle > angle.y) continue;
                float planar = new Vector2(local.x, local.z).magnitude;
                if (planar <= (signedAngle >= 0f ? distanceFromRight : distanceFromLeft)) return true;
            }
            return false;
        }

        public bool HasEntitiesOfTypesInLowerDistance(List<Tags> entityTag, float distance, float offset, Transform origin, float entityOffset)
        {
            return OfTypes(entityTag).Any(stimulus => DistanceFrom(origin, offset, stimulus) - entityOffset < distance);
        }

        public bool HasEntitiesOfTypesInLowerDistanceInLayer(List<Tags> entityTag, float distance, float offset, Transform origin, float entityOffset, string layer)
        {
            int layerIndex = LayerMask.NameToLayer(layer);
            return OfTypes(entityTag).Any(stimulus =>
                ObjectUtil.IsNotNull(stimulus.Transform) && stimulus.Transform.gameObject.layer == layerIndex &&
                DistanceFrom(origin, offset, stimulus) - entityOffset < distance);
        }

        private static float DistanceFrom(Transform origin, float offset, SightStimulus stimulus)
        {
            Vector3 from = origin.position + origin.forward * offset;
            return Vector3.Distance(from, stimulus.Position);
        }
    }
}
