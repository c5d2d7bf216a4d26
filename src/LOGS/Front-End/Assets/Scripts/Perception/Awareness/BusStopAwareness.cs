// The perceiving vehicle's eyes for bus stops: each bus stop tagged BusStop within range is placed in its consciousness as a stimulus.
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Awareness
{
    [RequireComponent(typeof(ConsciousnessController))]
    public class BusStopAwareness : MonoBehaviour, IAwareness
    {
        [SerializeField] private float range = 300f;
        private ConsciousnessController consciousness;

        public Vector3 Position => transform.position;
        public Vector3 Forward => transform.forward;

        private void Awake()
        {
            consciousness = GetComponent<ConsciousnessController>();
        }

        private void Update()
        {
            if (consciousness == null || consciousness.stimuli.Count == 0) return;
            foreach (MultiTag busStop in FindObjectsOfType<MultiTag>())
            {
                if (!busStop.gameObject.HasTag(Tags.BusStop) || Vector3.Distance(busStop.transform.position, Position) > range) continue;
                var stimulus = new BusStopStimulus(busStop.transform, this);
                stimulus.Update();
                consciousness.RefreshStimulus(stimulus);
            }
        }
    }
}
