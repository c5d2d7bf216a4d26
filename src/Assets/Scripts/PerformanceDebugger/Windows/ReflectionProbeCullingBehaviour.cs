using UnityEngine;

namespace Core.CullingSystem.Behaviours
{
    /// <summary>
    /// Culled reflection probe: hidden at once when the culling camera leaves its distance, turned on again only
    /// refreshDelay seconds after it comes back in (the culling window sets the delay), so a camera crossing the
    /// limit does not refresh the probe on every crossing.
    /// </summary>
    [RequireComponent(typeof(ReflectionProbe))]
    public class ReflectionProbeCullingBehaviour : BaseCullingBehaviour
    {
        public float refreshDelay = 0.5f;

        private ReflectionProbe probe;
        private float visibleSince = -1f;

        private void Awake()
        {
            probe = GetComponent<ReflectionProbe>();
        }

        protected override void OnVisibilityChanged(bool visible)
        {
            if (visible)
            {
                visibleSince = Time.time;
                return;
            }

            visibleSince = -1f;
            if (probe != null)
                probe.enabled = false;
        }

        private void Update()
        {
            if (visibleSince < 0f || Time.time - visibleSince < refreshDelay)
                return;

            visibleSince = -1f;
            if (probe != null)
                probe.enabled = true;
        }
    }
}
