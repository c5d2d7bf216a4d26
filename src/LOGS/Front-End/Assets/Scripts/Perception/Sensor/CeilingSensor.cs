// Ceiling sensor: whether there is a roof (tunnel, bridge, building) over the object, by a ray cast up; tells when it changes.
using System;
using UnityEngine;

namespace Perception.Sensor
{
    [Serializable]
    public class CeilingSensor : SensorBase
    {
        [SerializeField] private float maxHeight = 50f;
        [SerializeField] private LayerMask layers = Physics.DefaultRaycastLayers;

        private GameObject origin;
        private Vector3 offset;

        public event Action<bool> onCeilingChanged;

        public bool IsIn { get; private set; }

        public void Init(GameObject origin, Vector3 offset)
        {
            this.origin = origin;
            this.offset = offset;
        }

        protected override void Sense()
        {
            if (ObjectUtil.IsNull(origin)) return;
            Vector3 from = origin.transform.TransformPoint(offset);
            bool roofed = Physics.Raycast(from, Vector3.up, maxHeight, layers, QueryTriggerInteraction.Ignore);
            if (roofed == IsIn) return;
            IsIn = roofed;
            onCeilingChanged?.Invoke(roofed);
        }
    }
}
