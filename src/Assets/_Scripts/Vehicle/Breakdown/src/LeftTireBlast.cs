/*
 * Simulates a left tire blowout on a wheel chosen through the WheelBreakdown helpers. Setup
 * records that wheel's radius and friction and caches the rigidbody and the force feedback
 * connection. Break shrinks the radius, swaps in blastFriction, pushes the body sideways and
 * drives the wheel and road feedback. Repair restores the recorded radius and friction and resets
 * the feedback.
 */
using TellaDor.Common;
using TellaDor.Vehicles;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class LeftTireBlast : WheelBreakdown
    {
        [SerializeField, Range(0f, 1f)]
        private float radiusPercentage = 0.75f;

        [SerializeField]
        private TireFriction blastFriction = new TireFriction()
        {
            model = VehiclePhysics.TireFriction.Model.Flat,
            settings = new TireFriction.Settings()
            {
                adherent = new Vector2(0.5f, 0.45f)
            }
        };

        [Tooltip("Max Speed in m/s")]
        public float speedLimit = 27.7f;

        /// <summary>
        /// The index is found once in Setup and reused by SetRadius and SetTyreFriction.
        /// </summary>
        private int wheelIndex;

        private float normalRadius;

        private TireFriction normalTyreFriction;

        private Rigidbody rb;

        private ForcefeedbackHardwareConnection fbb;

        public override Id Id
        {
            get
            {
                return Id.BlowoutLeftTire;
            }
        }

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            wheelIndex = GetWheelIndex(0, VehicleBase.WheelPos.Default);
            normalRadius = GetWheelRadius(wheelIndex);
            normalTyreFriction = GetTireFriction();

            rb = vehicleBase.cachedRigidbody;
            fbb = userVehicle.GetComponentInVehicle<ForcefeedbackHardwareConnection>();
        }

        public override void Repair()
        {
            SetRadius(normalRadius);
            SetTyreFriction(normalTyreFriction);
            fbb.ResetForceFeedback();
            fbb.SetDefaultFeeling();
            base.Repair();
        }

        public override void Break()
        {
            // With radiusPercentage 0.75 and a normal radius of 0.5, the wheel runs at 0.375 while
            // blown.
            SetRadius(normalRadius * radiusPercentage);
            SetTyreFriction(blastFriction);
            Blast();
            base.Break();
        }

        private Vector3 blastPosition;

        private void Blast()
        {
            blastPosition = vehicleBase.GetWheelLocalPosition(GetWheel());

            // The push scales linearly with speed: it is 300 at speedLimit, so at 13.85 m/s with
            // the default 27.7 it is 150, and above the limit it grows past 300.
            float maxForceAtSpeedLimit;
            maxForceAtSpeedLimit = 300f;
            maxForceAtSpeedLimit *= rb.velocity.magnitude / speedLimit;

            // Acceleration mode ignores the body's mass, and -Vector3.right in local space points
            // to the vehicle's left.
            rb.AddRelativeForce(-Vector3.right * maxForceAtSpeedLimit, ForceMode.Acceleration);
            fbb.UpdateFBBWheel(0.35f, 0.5f, 0.5f);
            fbb.UpdateRoad(0.5f, 0.4f);
        }

        private void SetRadius(float newRadius)
        {
            SetWheelRadius(wheelIndex, newRadius);
        }

        private void SetTyreFriction(TireFriction newTyreFriction)
        {
            SetWheelTireFriction(wheelIndex, newTyreFriction);
        }
    }
}
