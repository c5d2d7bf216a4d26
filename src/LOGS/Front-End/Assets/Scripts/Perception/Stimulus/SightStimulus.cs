// Something seen around the vehicle: its distance and direction from the perceiver, whether the line of sight is clear, its tags.
using Perception.Awareness;
using UnityEngine;

namespace Perception.Stimulus
{
    public class SightStimulus : StimulusBase
    {
        private const float MAX_DISTANCE = 150f;

        private readonly Transform t;
        private readonly string cachedName;
        public readonly MultiTag multiTag;
        public float distance;
        public bool isVisible;

        public SightStimulus(Transform t, IAwareness awareBy) : base(Type.Sight, awareBy)
        {
            this.t = t;
            cachedName = t.name;
            multiTag = t.GetComponentInParent<MultiTag>();
        }

        public override object Source => t;

        public string Name => cachedName;

        public Transform Transform => t;

        public Vector3 Position => t.position;

        public bool HasTag(Tags tag)
        {
            return ObjectUtil.IsNotNull(multiTag) && multiTag.ContainsTag(tag);
        }

        // Position of the stimulus in the perceiver's frame (x right, z forward), from its position and forward.
        public Vector3 LocalPosition
        {
            get
            {
                Vector3 forward = Vector3.ProjectOnPlane(awareBy.Forward, Vector3.up).normalized;
                Vector3 right = Vector3.Cross(Vector3.up, forward);
                Vector3 offset = t.position - awareBy.Position;
                return new Vector3(Vector3.Dot(offset, right), offset.y, Vector3.Dot(offset, forward));
            }
        }

        public override void Update()
        {
            Vector3 offset = t.position - awareBy.Position;
            distance = offset.magnitude;
            direction = distance > 0f ? offset / distance : Vector3.zero;
            isVisible = true;
            if (Physics.Raycast(awareBy.Position, direction, out RaycastHit hit, distance * 1.1f, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore))
                isVisible = hit.collider.transform == t || hit.collider.transform.IsChildOf(t);
        }

        public override bool ShouldBeForgotten()
        {
            if (ObjectUtil.IsNull(t)) return true;
            return distance > MAX_DISTANCE;
        }
    }
}
