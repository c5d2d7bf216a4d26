/*
 * Plays a Snowplough_On event when at least one blade trigger reports dragging while the vehicle
 * is moving, and Snowplough_Off when that combined condition ends. Triggers are found and
 * subscribed once the vehicle service reports the vehicle ready. Each frame the speed is read and
 * passed through a hysteresis test, then combined with the dragging count, and an event fires only
 * when the result changes.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class BladeDraggingAudioManager : BaseAudioManager
    {
        [Inject]
        private IVehicleService vehicleService;

        private IVehicleRigidbody vehicle;
        private bool draggingAndWalking = false;
        private bool isWalking = false;
        private float startingThresholdSpeed = 1;
        private float stoppingThresholdSpeed = 0.1f;
        private PlayingAudioId playingAudioIdOn = null;
        private PlayingAudioId playingAudioIdOff = null;
        /// <summary>
        /// Number of triggers currently dragging, kept at zero or above.
        /// </summary>
        private int bladesDragging = 0;
        private BladeDraggingTrigger[] bladeDraggingTriggers = new BladeDraggingTrigger[] { };

        protected override void InitManager()
        {
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            bladeDraggingTriggers = vehicleService.MainVehicle.GetComponentsInVehicle<BladeDraggingTrigger>();

            vehicle = vehicleService.MainVehicle.Dynamics.VehicleRigidbody;

            foreach (BladeDraggingTrigger bladeDraggingTrigger in bladeDraggingTriggers)
            {
                bladeDraggingTrigger.onDragging += new System.Action<bool>(OnBladeDraggingActivated);
                // Counts triggers that are already dragging at subscription time, so the counter
                // matches the current state.
                if (bladeDraggingTrigger.IsDragging())
                {
                    OnBladeDraggingActivated(true);
                }
            }
        }

        protected override void UpdateManager()
        {
            float speedInKilometers = 0.0f;

            if (vehicle != null)
            {
                speedInKilometers = Mathf.Abs(vehicle.SpeedInKilometersPerHour());
            }

            // Hysteresis: moving starts above 1 km/h and ends only at 0.1 km/h or below, so a
            // speed of 0.5 keeps whatever state the previous frame had and the sound does not
            // toggle near standstill.
            isWalking = (!isWalking && speedInKilometers > startingThresholdSpeed) ||
                                   (isWalking && speedInKilometers > stoppingThresholdSpeed);

            bool isInSandMode = (bladesDragging > 0) && isWalking;
            // Events are posted only on transitions, not every frame.
            if (draggingAndWalking == isInSandMode) return;
            draggingAndWalking = isInSandMode;
            if (draggingAndWalking)
                playingAudioIdOn = PlayEvent(AudioConstants.Event.Snowplough_On, vehicleService.MainVehicle.Model3D);
            else
                playingAudioIdOff = PlayEvent(AudioConstants.Event.Snowplough_Off, vehicleService.MainVehicle.Model3D);
        }

        public void OnBladeDraggingActivated(bool activate)
        {
            if (activate)
            {
                bladesDragging++;
            }
            else
            {
                bladesDragging--;
                if (bladesDragging < 0) bladesDragging = 0;
            }
        }

        protected override void FinalizeManager()
        {
            foreach (BladeDraggingTrigger bladeDraggingTrigger in bladeDraggingTriggers)
            {
                // Removing a newly built delegate works because delegates compare equal by target
                // and method.
                bladeDraggingTrigger.onDragging -= new System.Action<bool>(OnBladeDraggingActivated);
            }
            bladeDraggingTriggers = new BladeDraggingTrigger[] { };
            StopEvent(ref playingAudioIdOn);
            StopEvent(ref playingAudioIdOff);
            
            bladesDragging = 0;
            draggingAndWalking = false;
            isWalking = false;
        }
    }
}
