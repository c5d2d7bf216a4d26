// Base of every stimulus the consciousness keeps: its category, who is aware of it, its direction, refreshing and forgetting.
using Perception.Awareness;
using UnityEngine;

namespace Perception.Stimulus
{
    public abstract class StimulusBase
    {
        public enum Type
        {
            Sight,
            BusStop,
            Traffic_Signal,
            Traffic_Vehicle,
            Traffic_Road,
            Traffic_Node
        }

        public readonly Type type;
        protected IAwareness awareBy;
        public Vector3 direction;
        protected float lastRefreshTime;

        protected StimulusBase(Type type, IAwareness awareBy)
        {
            this.type = type;
            this.awareBy = awareBy;
            lastRefreshTime = CurrentTime;
        }

        protected float CurrentTime => Time.timeSinceLevelLoad;

        // Seconds since the stimulus was created or last refreshed.
        protected float Age => CurrentTime - lastRefreshTime;

        public virtual object Source => this;

        public virtual bool IsSameSource(object other)
        {
            return Equals(Source, other);
        }

        public virtual void Refresh(StimulusBase stimulus)
        {
            awareBy = stimulus.awareBy;
            lastRefreshTime = CurrentTime;
        }

        // Horizontal angle between where the perceiver looks and where the stimulus is.
        public virtual float YAngleDiff()
        {
            return Vector3.Angle(Vector3.ProjectOnPlane(awareBy.Forward, Vector3.up), Vector3.ProjectOnPlane(direction, Vector3.up));
        }

        public abstract void Update();

        public abstract bool ShouldBeForgotten();
    }
}
