/*
 * Flags leaving a stop trigger without having stopped inside it. The perception controller signals
 * entry from the right angle and exit. Entry starts the StopTime coroutine, which sets hasStop
 * once speed stays under 1 m/s for a continuous second. Exit fires the infraction when hasStop was
 * never set, then clears it, and a respawn also clears it. IsInfringing always returns false; the
 * infraction exists only as the event fired on exit.
 */
using TellaDor.Vehicles;
using System.Collections;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class StopTriggerInfraction : InfractionMonobehaviour
    {
        #region Services
        IVehicleService vehicleService;
        Perception.IVehiclePerceptionController _vehiclePerception;
        #endregion

        IVehicleRigidbody vehicleRB;

        private bool isInTrigger;
        private bool hasStop;

        #region Injections
        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            // The rigidbody is taken during injection, so the main vehicle must already exist
            // then, earlier than Init.
            vehicleRB = vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
        }
        #endregion

        public override void Init()
        {
            _vehiclePerception = vehicleService.MainVehicle.PerceptionController;
            _vehiclePerception.OnStopTriggerEnterFromRightAngle += OnStopTriggerEnter;
            _vehiclePerception.OnStopTriggerExit += OnStopTriggerExit;
            vehicleService.OnCompletedSpawn += OnRespawn;

            _initialized = true;
        }

        void OnStopTriggerEnter()
        {
            isInTrigger = true;

            // Each entry starts a new coroutine instance by name. It ends once isInTrigger goes
            // false or a stop is recorded.
            StartCoroutine("StopTime");
        }

        IEnumerator StopTime()
        {
            // Time only accumulates over consecutive slow frames. For example, 0.6 s slow, then
            // one fast frame, then 1.0 s slow records the stop only at the end of the second run.
            float time = 0;
            while (isInTrigger)
            {
                // If hasStop is already true, the loop just idles with time reset until exit
                // clears isInTrigger.
                if (vehicleRB.SpeedInMeterPerSecond() < 1.0f && !hasStop)
                {
                    time += Time.deltaTime;
                    if (time >= 1.0f)
                    {
                        hasStop = true;
                        break;
                    }
                }
                else
                    time = 0;
                // Waits one frame, so time sums Time.deltaTime across real frames.
                yield return null;
            }
        }

        void OnStopTriggerExit()
        {
            isInTrigger = false;

            // isInTrigger is cleared first so the running coroutine leaves its loop on its next
            // frame. hasStop is then reset for the next trigger.
            if (!hasStop)
                FireInfractionEvent();

            hasStop = false;
        }

        void OnRespawn()
        {
            // Clearing a recorded stop on respawn means the next exit is reported unless a new
            // stop happens.
            hasStop = false;
        }

        public override void Dispose()
        {
            if (_initialized)
            {
                _vehiclePerception.OnStopTriggerEnterFromRightAngle -= OnStopTriggerEnter;
                _vehiclePerception.OnStopTriggerExit -= OnStopTriggerExit;
                vehicleService.OnCompletedSpawn -= OnRespawn;
            }
            base.Dispose();
        }

        public override bool IsInfringing()
        {
            return false;
        }
    }
}
