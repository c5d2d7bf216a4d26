/*
 * Drives bus interior audio from the main vehicle. It starts the crowd and interior loops, feeds
 * speed and cargo fill level into Wwise parameters, plays the entrance ramp sound while the ramp
 * moves, and posts a random cough or telephone event at intervals. The manager parents itself to
 * the vehicle model so its sounds follow the bus.
 */
using System.Collections;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class BusAudioManager : BaseAudioManager
    {
        [Inject]
        private IVehicleService vehicleService;
        private ICargo cargo;

        private PlayingAudioId PassengersAudio = null;
        private PlayingAudioId InteriorAudio = null;
        private PlayingAudioId RampMoving = null;

        private IRampControl ramp;

        private AudioID[] randomEvents = new AudioID[] { AudioConstants.Event.Cough, AudioConstants.Event.Telephone };

        protected override void InitManager()
        {
            cargo = vehicleService.MainVehicle.GetComponentInVehicle<ICargo>();
            ramp = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IRampControl>();
            PassengersAudio = PlayEvent(AudioConstants.Event.Crowd_Bus_In, gameObject);
            InteriorAudio = PlayEvent(AudioConstants.Event.Interior_Velocity, gameObject);
            // Sets the crowd intensity once from the current fill before subscribing, so the
            // parameter is correct before the first load change.
            Cargo_OnLoadChanged();
            cargo.OnLoadChanged += Cargo_OnLoadChanged;

            // Events are posted on this manager's gameObject, so moving it under the vehicle model
            // places them on the bus.
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(vehicleService.MainVehicle.Model3D.transform, transform);
            StartCoroutine(Co_RandomEvents());
        }

        protected override void UpdateManager()
        {
            float speed = vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour();
            float value = MathUtils.Scale(Mathf.Abs(speed), 0, 130, 0, 1);
            globalAudioService.SetValue(AudioConstants.Parameters.Velocity, value, gameObject);

            UpdateRampSound();
        }

        private void UpdateRampSound()
        {
            // A bus without an IRampControl interior component skips the ramp sound.
            if (ramp == null) return;

            if (ramp.IsMoving && ObjectUtil.IsNull(RampMoving))
            {
                RampMoving = PlayEvent(AudioConstants.Event.Entrance_Ramp, gameObject);
            }
            else if (!ramp.IsMoving && ObjectUtil.IsNotNull(RampMoving))
            {
                StopEvent(RampMoving);
                RampMoving = null;
            }
        }

        private void Cargo_OnLoadChanged()
        {
            globalAudioService.SetValue(AudioConstants.Parameters.Crowd_Intensity_Bus_In, cargo.FillLevel());
        }

        private IEnumerator Co_RandomEvents()
        {
            while (true)
            {
                // The wait is drawn between 30 s and 60 s scaled by fill level; at a fill of 1 it
                // is 30–60 s, and at 0.5 the upper bound drops to 30 s.
                yield return new WaitForSeconds(Random.Range(30f, 60f * cargo.FillLevel()));
                // An empty bus still waits but posts nothing.
                if (cargo.FillLevel() > 0)
                    PlayEvent(randomEvents[Random.Range(0, randomEvents.Length)], gameObject);
            }
        }

        protected override void FinalizeManager()
        {
            StopAllCoroutines();
            if (ObjectUtil.IsNotNull(PassengersAudio))
            {
                StopEvent(PassengersAudio);
                PassengersAudio = null;
            }
            base.FinalizeManager();
        }
    }
}
