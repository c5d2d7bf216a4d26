/*
 * Smart object for the user's vehicle that runs the OnStall and OnHit scripts. Once the vehicle
 * service is ready, it takes the engine, input, gearbox and rigidbody from the main vehicle and
 * fires OnHit on hard collisions. After the orchestrator reports load complete, a coroutine polls
 * every 0.1 seconds, only in simulation mode, and fires OnStall when the stalled state turns true.
 */
using MojoSharp.SmartObjects.Attributes;
using TellaDor.Services;
using System.Collections;
using System.Collections.Generic;
using TellaDor.SimulatorModes;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace MojoSharp.SmartObjects
{
    public class SmartUserVehicle : SmartObject
    {
        [Inject]
        private IVehicleService vehicleService;

        [Inject]
        private IOrchestrator orchestrator;

        [Inject]
        private ISimulatorModes simMode;

        private IEngine engine;
        private IVehicleInput input;
        private IGearbox gearbox;
        private IVehicleRigidbody rigidBody;

        private bool prevStalledStatus = false;

        [SmartMethod("Method Executed On User Vehicle Stalled")]
        public void OnStall()
        {
            Execute("OnStall");
        }

        [SmartMethod("Method Executed On User Vehicle Hitted")]
        public void OnHit()
        {
            Execute("OnHit");
        }

        public override void Start()
        {
            base.Start();
            // Initialize unsubscribes itself only when called from the event, which passes the
            // service; the direct call passes null.
            if (vehicleService.IsServiceReady)
                Initialize(null);
            else vehicleService.OnServiceReady += Initialize;

            orchestrator.OnLoadComplete += OnLoadComplete;

        }

        private void OnLoadComplete()
        {
            StartCoroutine(CheckStalled());
        }

        private void Initialize(IService service)
        {
            if (service != null)
                service.OnServiceReady -= Initialize;

            engine = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
            input = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleInput>();
            gearbox = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IGearbox>();
            rigidBody = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleRigidbody>();
            rigidBody.OnVehicleCollision += OnCollision;
        }

        private void OnCollision(CollisionData data)
        {
            if (data.Type == CollisionData.CollisionType.Hard)
                OnHit();
        }

        private IEnumerator CheckStalled()
        {
            // Outside simulation mode, the coroutine ends at once and no stall polling happens.
            if (!simMode.IsSimulationMode())
                yield break;

            var seconds = new WaitForSeconds(0.1f);

            while (true)
            {
                // Only changes count, so OnStall fires once per stall and can fire again only
                // after the state returns to not stalled.
                if (IsStalled() != prevStalledStatus)
                {
                    prevStalledStatus = IsStalled();
                    if (IsStalled())
                        OnStall();
                }

                yield return seconds;
            }
        }

        private bool IsStalled()
        {
            // All three must hold; with the engine stalled but Gear() returning 0, this is false
            // and OnStall isn't fired.
            return engine.IsStalled() && input.KeyState() != 1 && gearbox.Gear() != 0;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Ends the CheckStalled loop, which never exits on its own.
            StopAllCoroutines();

            // rigidBody stays null if Initialize never ran, and then there is no handler to
            // remove.
            if (rigidBody != null)
                rigidBody.OnVehicleCollision -= OnCollision;
        }
    }
}
