// The perceiving vehicle's eyes for bus stops: each bus stop tagged BusStop within range is placed in its consciousness as a stimulus.
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Awareness
{
    public class BusStopAwareness : AwarenessBase
    {
        [SerializeField] private float range = 300f;

        private void Update()
        {
            if (!Attentive) return;
            foreach (MultiTag busStop in FindObjectsOfType<MultiTag>())
            {
                if (!busStop.gameObject.HasTag(Tags.BusStop) || Vector3.Distance(busStop.transform.position, Position) > range) continue;
                Perceive(new BusStopStimulus(busStop.transform, this));
            }
        }
    }
}
