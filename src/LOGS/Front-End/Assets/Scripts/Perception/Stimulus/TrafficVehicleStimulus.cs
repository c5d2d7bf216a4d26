// A traffic vehicle perceived near the user's vehicle: how far it is, whether it comes from behind, whether it is an emergency vehicle.
using Perception.Awareness;
using UnityEngine;

namespace Perception.Stimulus
{
    public class TrafficVehicleStimulus : StimulusBase
    {
        private const float MAX_DISTANCE = 200f;

        private readonly Transform vehicle;
        public readonly bool isEmergency;
        public float distance;
        public bool isBehind;

        public TrafficVehicleStimulus(Transform vehicle, bool isEmergency, IAwareness awareBy) : base(Type.Traffic_Vehicle, awareBy)
        {
            this.vehicle = vehicle;
            this.isEmergency = isEmergency;
        }

        public override object Source => vehicle;

        public string VehicleType => isEmergency ? "Emergency" : "Vehicle";

        public float Distance => distance;

        public override void Update()
        {
            Vector3 offset = vehicle.position - awareBy.Position;
            distance = offset.magnitude;
            direction = distance > 0f ? offset / distance : Vector3.zero;
            isBehind = Vector3.Dot(offset, awareBy.Forward) < 0f;
        }

        public override bool ShouldBeForgotten()
        {
            return ObjectUtil.IsNull(vehicle) || distance > MAX_DISTANCE;
        }
    }
}
