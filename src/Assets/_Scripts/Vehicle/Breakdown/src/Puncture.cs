/*
 * Deflates one wheel by shrinking its radius and replacing its tire friction with a flat model,
 * and puts both back on Repair. Setup picks the wheel through the WheelBreakdown helpers and
 * records its normal radius and friction, which Repair later restores.
 */
using TellaDor.Common;
using TellaDor.Vehicles;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class Puncture : WheelBreakdown
    {
        /// <summary>
        /// Fraction of the normal radius kept while punctured; 0.75 on a radius of 0.4 gives 0.3.
        /// </summary>
        [SerializeField, Range(0f, 1f)]
        private float radiusPercentage = 0.75f;

        /// <summary>
        /// The default uses the flat friction model with adherent set to (0.5, 0.45), and a value
        /// set in the Inspector replaces it.
        /// </summary>
        [SerializeField]
        private TireFriction punctureFriction = new TireFriction()
        {
            model = VehiclePhysics.TireFriction.Model.Flat,
            settings = new TireFriction.Settings()
            {
                adherent = new Vector2(0.5f, 0.45f)
            }
        };

        /// <summary>
        /// The index is found once in Setup and used for every later write of radius and friction.
        /// </summary>
        private int wheelIndex;

        private float normalRadius;

        private TireFriction normalTyreFriction;


        public override Id Id
        {
            get
            {
                return Id.Puncture;
            }
        }

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            wheelIndex = GetWheelIndex(0, VehicleBase.WheelPos.Default);
            normalRadius = GetWheelRadius(wheelIndex);
            normalTyreFriction = GetTireFriction();
        }

        public override void Repair()
        {
            SetRadius(normalRadius);
            SetTyreFriction(normalTyreFriction);
            base.Repair();
        }

        public override void Break()
        {
            SetRadius(normalRadius * radiusPercentage);
            SetTyreFriction(punctureFriction);
            base.Break();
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
