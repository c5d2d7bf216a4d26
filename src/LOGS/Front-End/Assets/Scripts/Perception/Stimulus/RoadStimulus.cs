// The road under the user's vehicle as the traffic network tells it: the lane, its direction, bridge and crossing.
using Perception.Awareness;

namespace Perception.Stimulus
{
    public class RoadStimulus : StimulusBase
    {
        private const float LIFE_TIME = 1f;

        public int laneIndex;
        public bool isCorrectDirection;
        public bool isBridge;
        public bool isCrossing;

        public RoadStimulus(int laneIndex, bool isCorrectDirection, bool isBridge, bool isCrossing, IAwareness awareBy)
            : base(Type.Traffic_Road, awareBy)
        {
            this.laneIndex = laneIndex;
            this.isCorrectDirection = isCorrectDirection;
            this.isBridge = isBridge;
            this.isCrossing = isCrossing;
        }

        // There is one road at a time.
        public override object Source => Type.Traffic_Road;

        public override void Refresh(StimulusBase stimulus)
        {
            base.Refresh(stimulus);
            var road = (RoadStimulus)stimulus;
            laneIndex = road.laneIndex;
            isCorrectDirection = road.isCorrectDirection;
            isBridge = road.isBridge;
            isCrossing = road.isCrossing;
        }

        public override void Update()
        {
        }

        public override bool ShouldBeForgotten()
        {
            return Age > LIFE_TIME;
        }
    }
}
