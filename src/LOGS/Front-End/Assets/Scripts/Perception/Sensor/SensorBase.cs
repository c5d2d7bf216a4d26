// Base of the vehicle's perception sensors: serialized on the perception controller, switched on and off, updated by it each frame.
using System;

namespace Perception.Sensor
{
    [Serializable]
    public abstract class SensorBase
    {
        public bool enabled = true;

        // Called every frame by the perception controller; a disabled sensor senses nothing.
        public void Update()
        {
            if (enabled) Sense();
        }

        protected abstract void Sense();

        // The controller that holds the sensor switches it with itself.
        public virtual void OnEnable()
        {
            enabled = true;
        }

        public virtual void OnDisable()
        {
            enabled = false;
        }

        public virtual void FinalizeInScene()
        {
        }
    }
}
