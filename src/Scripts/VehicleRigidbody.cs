/*
 * Exposes the vehicle's rigidbody mass and inertia and its speed from the vehicle data channel,
 * and relays the physics collision callbacks as events. SetVehiclePhysics caches the rigidbody and
 * subscribes ProcessImpact and OnRawCollision to the VehicleBase impact and raw-collision
 * delegates. Those handlers then read the last impact details from the VehicleBase.
 */
using UnityEngine;
using System;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class VehicleRigidbody : IVehicleRigidbody, IComponent, IVehiclePhysicsReliant
    {
        private Rigidbody rb;
        private VehicleBase vehicle;

        public float Mass
        {
            get
            {
                return rb.mass;
            }
        }

        public Vector3 IntertiaTensor
        {
            get
            {
                return rb.inertiaTensor;
            }
        }

        public Quaternion InertiaTensorRotation
        {
            get
            {
                return rb.inertiaTensorRotation;
            }
        }

        public float SpeedInMeterPerSecond()
        {
            int value = GetData(Channel.Vehicle, VehicleData.Speed);
            // Vehicle speed uses scale 1000, unlike the 10000 used for input ratios.
            return Utils.ODBII2Float(value, 1000);
        }

        public float SpeedInKilometersPerHour()
        {
            return SpeedInMeterPerSecond() * Utils.MeterPerSecond2KilometerPerHour;
        }

        public event System.Action<CollisionData> OnVehicleCollision;
        public event System.Action<Collider> OnVehicleRawCollision;
        public event System.Action<Collider> OnVehicleTrigger;

        /// <summary>
        /// Builds CollisionData only when there is a listener. The impact speed is the magnitude of
        /// the local impact velocity, and the local impact position is turned into a world point
        /// through the vehicle transform.
        /// </summary>
        void ProcessImpact()
        {
            if(OnVehicleCollision != null)
            {
                float speedInMeterPerSeconds = vehicle.localImpactVelocity.magnitude;
                Collider lastCollider = vehicle.lastContactedCollider;
                Vector3 localImpactWorldPosition = vehicle.transform.TransformPoint(vehicle.localImpactPosition);

                CollisionData data = new CollisionData(speedInMeterPerSeconds, lastCollider, localImpactWorldPosition);
                OnVehicleCollision(data);
            }
        }

        private void OnRawCollision()
        {
            if(OnVehicleRawCollision != null)
                OnVehicleRawCollision(vehicle.lastContactedCollider);
        }

        /// <summary>
        /// Each call adds the handlers again, so calling it twice raises every event twice per
        /// impact.
        /// </summary>
        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
            rb = vehicle.cachedRigidbody;
            vehicle.onImpact += ProcessImpact;
            vehicle.onRawCollision += OnRawCollision;
        }

        protected int GetData(int idChannel, int idValue)
        {
            return vehicle.data.Get(idChannel, idValue);
        }
    }
}
