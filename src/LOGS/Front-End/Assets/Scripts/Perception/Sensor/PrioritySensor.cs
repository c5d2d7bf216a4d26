// Priority sensor: the stop signs, traffic lights, reserved nodes (intersections, pedestrian and railway crossings) and emergency vehicles the vehicle perceives.
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Stimulus;

namespace Perception.Sensor
{
    [Serializable]
    public class PrioritySensor : SensorBase
    {
        private IEnumerable<PrioritySignalStimulus> signals = Enumerable.Empty<PrioritySignalStimulus>();
        private IEnumerable<TrafficReservedNodeStimulus> nodes = Enumerable.Empty<TrafficReservedNodeStimulus>();
        private IEnumerable<TrafficVehicleStimulus> vehicles = Enumerable.Empty<TrafficVehicleStimulus>();

        public bool detectedStop;
        public PrioritySignalStimulus.IntersectionStatus detectedStopStatus = PrioritySignalStimulus.IntersectionStatus.None;
        public bool detectedTrafficLight;
        public TSTrafficLight.LightType detectedTrafficLightColor = TSTrafficLight.LightType.Off;
        public PrioritySignalStimulus.IntersectionStatus detectedTrafficLightStatus = PrioritySignalStimulus.IntersectionStatus.None;
        public bool detectedRailwayStop;
        public bool detectedVehicleReservedNode;
        public bool detectedPedestrianReservedNode;
        public bool isEmergencyVehicleBehind;
        public float emergencyVehicleDistance = float.MaxValue;

        public void Init(IEnumerable<PrioritySignalStimulus> signals, IEnumerable<TrafficReservedNodeStimulus> nodes, IEnumerable<TrafficVehicleStimulus> vehicles)
        {
            this.signals = signals;
            this.nodes = nodes;
            this.vehicles = vehicles;
        }

        protected override void Sense()
        {
            var stop = signals.FirstOrDefault(signal => signal.signalType == PrioritySignalStimulus.SignalType.Stop);
            detectedStop = stop != null && stop.ShouldStop;
            detectedStopStatus = stop != null ? stop.Status : PrioritySignalStimulus.IntersectionStatus.None;

            var light = signals.FirstOrDefault(signal => signal.signalType == PrioritySignalStimulus.SignalType.TrafficLight);
            detectedTrafficLight = light != null && light.ShouldDoTrafficLight;
            detectedTrafficLightColor = detectedTrafficLight ? light.TrafficLightColor : TSTrafficLight.LightType.Off;
            detectedTrafficLightStatus = light != null ? light.Status : PrioritySignalStimulus.IntersectionStatus.None;

            detectedRailwayStop = nodes.Any(node => node.isRailway);
            detectedPedestrianReservedNode = nodes.Any(node => node.isPedestrianCrossing);
            detectedVehicleReservedNode = nodes.Any(node => !node.isPedestrianCrossing && !node.isRailway);

            var emergencyBehind = vehicles.Where(vehicle => vehicle.isEmergency && vehicle.isBehind).ToList();
            isEmergencyVehicleBehind = emergencyBehind.Count > 0;
            emergencyVehicleDistance = isEmergencyVehicleBehind ? emergencyBehind.Min(vehicle => vehicle.distance) : float.MaxValue;
        }
    }
}
