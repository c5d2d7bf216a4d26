// The perceiving vehicle's eyes: each collider within range that is not the vehicle's own is placed in its consciousness as a seen stimulus.
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Awareness
{
    public class SightAwareness : AwarenessBase
    {
        [SerializeField] private float range = 30f;
        [SerializeField] private Vector3 eyes; // where the driver looks from, in the vehicle's frame (inside its body)

        public override Vector3 Position => transform.TransformPoint(eyes);

        private void Update()
        {
            if (!Attentive) return;
            foreach (Collider seen in Physics.OverlapSphere(Position, range, Physics.AllLayers, QueryTriggerInteraction.Collide))
            {
                if (seen.transform.root == transform.root) continue;
                Perceive(new SightStimulus(seen.transform, this));
            }
        }
    }
}
