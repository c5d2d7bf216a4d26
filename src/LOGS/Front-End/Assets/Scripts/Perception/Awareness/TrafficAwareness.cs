// The perceiving vehicle's traffic awareness: what the traffic network tells of the user vehicle (its lane, the stop signs and
// traffic lights it comes to, crosses and leaves) is placed in its consciousness as stimuli.
using Perception.Stimulus;
using TellaDor.Services;
using Zenject;
using Status = Perception.Stimulus.PrioritySignalStimulus.IntersectionStatus;

namespace Perception.Awareness
{
    public class TrafficAwareness : AwarenessBase
    {
        private ITrafficService traffic;

        [Inject]
        private void Inject(ITrafficService trafficService)
        {
            traffic = trafficService;
            traffic.TrafficLightWatched += LightSeen;
            traffic.TrafficLightCrossed += LightDoing;
            traffic.TrafficLightFinished += LightFinished;
            traffic.StopWatched += StopSeen;
            traffic.StopCrossed += StopDoing;
            traffic.StopFinished += StopFinished;
            traffic.NewNodeReached += Road;
            traffic.UpdatedLaneInfo += Road;
        }

        private void LightSeen(TSTrafficLight light) => Perceive(new PrioritySignalStimulus(light, Status.Seen, this));
        private void LightDoing(TSTrafficLight light) => Perceive(new PrioritySignalStimulus(light, Status.Doing, this));
        private void LightFinished(TSTrafficLight light) => Perceive(new PrioritySignalStimulus(light, Status.Finished, this));
        private void StopSeen(TSPoints point) => Perceive(new PrioritySignalStimulus(Status.Seen, this));
        private void StopDoing(TSPoints point) => Perceive(new PrioritySignalStimulus(Status.Doing, this));
        private void StopFinished(TSPoints point) => Perceive(new PrioritySignalStimulus(Status.Finished, this));
        private void Road(LaneInfo lane) => Perceive(new RoadStimulus(lane.Id, lane.LaneDirection > 0, false, lane.Connector != null, this));

        private void OnDestroy()
        {
            if (traffic == null) return;
            traffic.TrafficLightWatched -= LightSeen;
            traffic.TrafficLightCrossed -= LightDoing;
            traffic.TrafficLightFinished -= LightFinished;
            traffic.StopWatched -= StopSeen;
            traffic.StopCrossed -= StopDoing;
            traffic.StopFinished -= StopFinished;
            traffic.NewNodeReached -= Road;
            traffic.UpdatedLaneInfo -= Road;
        }
    }
}
