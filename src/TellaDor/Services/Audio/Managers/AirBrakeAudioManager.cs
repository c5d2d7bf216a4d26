/*
 * Plays the air-brake sound when the main vehicle's first-wheel brake torque falls more than 1000
 * below the highest torque seen since the last release. UpdateManager samples that torque on each
 * update, and PlayBrake keeps the running peak in maxTorque to detect the drop.
 */
using VehicleDynamics;
using UnityEngine;
using VehiclePhysics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    /// <summary>
    /// Manager to audiofy air brakes
    /// </summary>
    public class AirBrakeAudioManager : BaseAudioManager
    {
        [Inject]
        private IVehicleService vehicleService;

        private PlayingAudioId AirBrake = null;
        private VehicleBase vb;

        /// <summary>
        /// Highest brake torque seen since the last air-brake sound; it starts at 0, so a first
        /// release needs a prior peak above 1000.
        /// </summary>
        private float maxTorque = 0f;

        protected override void InitManager()
        {
            this.vb = this.vehicleService.MainVehicle.Dynamics.VehicleBase;
        }


        protected override void UpdateManager()
        {
            int n = this.vb.wheelState.Length;
            // A vehicle with no wheel states is skipped, so the wheelState[0] read below cannot go
            // out of range.
            if (0 != n)
            {
                this.PlayBrake(this.vb.wheelState[0].brakeTorque);
            }
        }

        public void PlayBrake(float torque)
        {

            // Example: peak 5000 and torque 3500 gives 4500 < 5000, so the sound plays and the
            // peak resets to 3500, meaning one release plays once.
            if (torque + 1000f < maxTorque)
            {
                PlayEvent(AudioConstants.Event.Air_Brake, vehicleService.MainVehicle.Model3D);

                maxTorque = torque;
            }
            if (maxTorque < torque)
            {
                maxTorque = torque;
            }

        }
    }
}
