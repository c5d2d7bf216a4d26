/*
 * Abstract Unity component base for perception controllers, with an overridable tunnel hook that
 * does nothing by default.
 */
using UnityEngine;
using Perception.Stimulus;
using Perception.Sensor;

namespace Perception
{
    public abstract class BasePerceptionController : MonoBehaviour
    {
        public virtual void OnTunnel(bool forceOut = false)
        {

        }

    }
}
