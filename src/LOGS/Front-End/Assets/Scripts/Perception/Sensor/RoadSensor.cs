// Road sensor: from the road stimulus, whether the vehicle drives in its lane's direction, changes lane, starts crossing, is on a bridge.
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Stimulus;
using TellaDor.Services;
using VehicleDynamics;

namespace Perception.Sensor
{
    [Serializable]
    public class RoadSensor : SensorBase
    {
        private IEnumerable<RoadStimulus> roads = Enumerable.Empty<RoadStimulus>();
        private int lastLaneIndex = -1;
        private bool wasCrossing;

        public bool correctLane = true;
        public bool isDrivingInOppositeDirection;
        public bool changeToLeftLane;
        public bool changeToRightLane;
        public bool startCrossing;
        public bool isBridge;

        public void Init(IVehicleService vehicleService, ITrafficService trafficService, IEnumerable<RoadStimulus> roads)
        {
            this.roads = roads;
        }

        protected override void Sense()
        {
            var road = roads.FirstOrDefault();
            changeToLeftLane = false;
            changeToRightLane = false;
            startCrossing = false;
            if (road == null)
            {
                lastLaneIndex = -1;
                wasCrossing = false;
                return;
            }
            correctLane = road.isCorrectDirection;
            isDrivingInOppositeDirection = !road.isCorrectDirection;
            isBridge = road.isBridge;
            if (lastLaneIndex >= 0 && road.laneIndex != lastLaneIndex)
            {
                changeToLeftLane = road.laneIndex < lastLaneIndex;
                changeToRightLane = road.laneIndex > lastLaneIndex;
            }
            startCrossing = road.isCrossing && !wasCrossing;
            lastLaneIndex = road.laneIndex;
            wasCrossing = road.isCrossing;
        }
    }
}
