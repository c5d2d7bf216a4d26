// A reserved node of the traffic network the user's vehicle stands on: an intersection node reserved by vehicles, a pedestrian crossing or a railway crossing.
using Perception.Awareness;

namespace Perception.Stimulus
{
    public class TrafficReservedNodeStimulus : StimulusBase
    {
        private const float LIFE_TIME = 1f;

        private readonly object node;
        public readonly bool isPedestrianCrossing;
        public readonly bool isRailway;

        public TrafficReservedNodeStimulus(object node, bool isPedestrianCrossing, bool isRailway, IAwareness awareBy)
            : base(Type.Traffic_Node, awareBy)
        {
            this.node = node;
            this.isPedestrianCrossing = isPedestrianCrossing;
            this.isRailway = isRailway;
        }

        public override object Source => node;

        public object Node => node;

        public bool PedestrianNode => isPedestrianCrossing;

        public override void Update()
        {
        }

        // Forgotten when the vehicle no longer reports standing on it.
        public override bool ShouldBeForgotten()
        {
            return Age > LIFE_TIME;
        }
    }
}
