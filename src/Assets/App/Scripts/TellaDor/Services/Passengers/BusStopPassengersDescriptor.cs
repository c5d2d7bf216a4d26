/*
 * Configures the passenger area at a bus stop: its direction, its collider, its axis limits, and
 * flags for a checker and a ramp.
 */
using UnityEngine;
namespace TellaDor.Services.Passengers
{
    public partial class BusStopPassengersDescriptor : PassengersDescriptor
    {
        /// <summary>
        /// Unity uses these constructor values as defaults when the component is created, and
        /// serialized inspector values then replace them.
        /// </summary>
        public BusStopPassengersDescriptor()
        {
            xLimits = new Vector2(-5f, 5f);
            yLimits = new Vector2(0f, 2f);
            zLimits = new Vector2(-0.5f, 1.5f);

            marginBusStopArea = new Vector3(1.0f, .5f, 1.0f);
        }
        public Transform Direction;
        public Transform busStopCollider;
        public Vector2 xLimits;
        public Vector2 yLimits;
        public Vector2 zLimits;

        /// <summary>
        /// Hidden from the inspector, so it is set from code rather than serialized by hand.
        /// </summary>
        [HideInInspector]
        public Bounds busStopBounds;
        public bool Checker;
        public bool RampRequired;
    }
}
