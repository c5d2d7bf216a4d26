/*
 * Wraps one impact for listeners. It converts the impact speed from metres per second to km/h,
 * keeps the collider and the world contact point, and classifies the hit as Hard at or above
 * HardCollisionSpeed km/h and Soft below.
 */
using UnityEngine;

namespace VehicleDynamics {
    public class CollisionData {
        public const float HardCollisionSpeed = 50f;

        public enum CollisionType { Soft, Hard };

        private float speedInKmPerHour;

        private CollisionType type;

        public float SpeedInKmPerHour {
            get { return speedInKmPerHour; }
        }

        public CollisionType Type {
            get { return type; }
        }
        public Vector3 ContactPoint {
            get;
            private set;
        }

        public Collider LastContactedCollider {
            get;
            private set;
        }

        public CollisionData( float speedMeterPerSeconds, Collider lastCollider, Vector3 contactPoint )
        {
            speedInKmPerHour = speedMeterPerSeconds * Utils.MeterPerSecond2KilometerPerHour;
            // The comparison uses the converted km/h value, so an impact of exactly 50 km/h counts
            // as Hard.
            type = speedInKmPerHour >= HardCollisionSpeed ? CollisionType.Hard : CollisionType.Soft;
            LastContactedCollider = lastCollider;
            ContactPoint = contactPoint;
        }
    }
}
