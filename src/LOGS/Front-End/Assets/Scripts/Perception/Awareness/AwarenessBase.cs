// What the vehicle's awarenesses share: the consciousness they place their stimuli in, and where they look from.
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Awareness
{
    [RequireComponent(typeof(ConsciousnessController))]
    public abstract class AwarenessBase : MonoBehaviour, IAwareness
    {
        private ConsciousnessController consciousness;

        public virtual Vector3 Position => transform.position;
        public Vector3 Forward => transform.forward;

        // Whether the consciousness takes stimuli (some sensor listens).
        protected bool Attentive => consciousness != null && consciousness.stimuli != null && consciousness.stimuli.Count > 0;

        protected virtual void Awake()
        {
            consciousness = GetComponent<ConsciousnessController>();
        }

        protected void Perceive(StimulusBase stimulus)
        {
            if (!Attentive) return;
            stimulus.Update();
            consciousness.RefreshStimulus(stimulus);
        }
    }
}
