// The perceiving vehicle's eyes: each collider within range that is not the vehicle's own is placed in its consciousness as a seen stimulus.
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Awareness
{
    [RequireComponent(typeof(ConsciousnessController))]
    public class SightAwareness : MonoBehaviour, IAwareness
    {
        [SerializeField] private float range = 30f;
        [SerializeField] private Vector3 eyes; // where the driver looks from, in the vehicle's frame (inside its body)
        private ConsciousnessController consciousness;

        public Vector3 Position => transform.TransformPoint(eyes);
        public Vector3 Forward => transform.forward;

        private void Awake()
        {
            consciousness = GetComponent<ConsciousnessController>();
        }

        private void Update()
        {
            if (consciousness == null || consciousness.stimuli.Count == 0) return;
            foreach (Collider seen in Physics.OverlapSphere(Position, range, Physics.AllLayers, QueryTriggerInteraction.Collide))
            {
                if (seen.transform.root == transform.root) continue;
                var stimulus = new SightStimulus(seen.transform, this);
                stimulus.Update();
                consciousness.RefreshStimulus(stimulus);
            }
        }
    }
}
