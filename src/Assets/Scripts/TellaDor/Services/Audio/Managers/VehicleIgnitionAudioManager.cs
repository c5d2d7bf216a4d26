/*
 * Drives the engine and ignition sounds of the main vehicle on every frame. When the vehicle
 * service reports the vehicle ready, onServiceReady caches the engine and the ignition controller,
 * and UpdateManager reads both from then on. UpdateManager pushes rpm and speed parameters and
 * plays a key sound when the key leaves Start. It then switches between the ignition-on,
 * engine-off and stall events, and a held PlayingAudioId keeps each of them from restarting.
 * FinalizeManager stops every event the class still holds.
 */
using TellaDor.Configuration;
using UnityEngine;
using VehicleDynamics;
using Zenject;


namespace TellaDor.Services.Audio.Managers
{
    public class VehicleIgnitionAudioManager : BaseAudioManager
    {
        [Inject] IVehicleService vehicleService;
        [Inject] IDataBusService _databus;

        private IVehicle vehicleQuery;
        private IEngine engine;
        private IIgnitionController ignitionController;
        private PlayingAudioId _currentEvent;

        private IgnitionState currentKeyStatus;

        protected override void InitManager()
        {
            base.InitManager();
            // Component lookups wait for the ready callback, so engine and ignitionController stay
            // null until the vehicle service fires it.
            vehicleService.SubscribeVehicleReady(onServiceReady);
        }


        private void onServiceReady()
        {
            vehicleQuery = vehicleService.MainVehicle.Dynamics;
            engine = vehicleQuery.GetInteriorComponent<IEngine>();
            ignitionController = vehicleQuery.GetInteriorComponent<IIgnitionController>();
        
            SetState(AudioConstants.State.Tunnel_Out);
        }


        protected override void UpdateManager()
        {
            // Maps rpm from the engine's MinRpm..MaxRpm range onto 0..100 for the Rpm parameter.
            float rpmValue = MathUtils.Scale(engine.Rpm(), engine.MinRpm, engine.MaxRpm, 0f, 100f);
            SetValue(AudioConstants.Parameters.Rpm, rpmValue);

            float speedKmH = vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour();
            // Uses absolute speed, so reversing gives the same value as driving forward, taken as
            // a 0..1 share of the vehicle's maximum speed.
            float velocityScaled = MathUtils.Scale(Mathf.Abs(speedKmH), 0f, vehicleService.MainVehicle.Dynamics.MaxSpeedInKilometersPerHour(), 0f, 1f);
            SetValue(AudioConstants.Parameters.Velocity, velocityScaled, vehicleService.MainVehicle.Model3D);

            // currentKeyStatus still holds last frame's key status here. This check must run
            // before the status is overwritten below, so the key sound fires once, on the frame
            // the key leaves Start.
            if (currentKeyStatus == IgnitionState.Start)
            {
                if (ignitionController.KeyStatus != currentKeyStatus)
                {
                    StopEvent(ref _currentEvent, true);
                    _currentEvent = PlayEvent(AudioConstants.Event.Contacto, vehicleService.MainVehicle.Model3D);
                }
            }
            currentKeyStatus = ignitionController.KeyStatus;

            if (currentKeyStatus == IgnitionState.Ignite && !engine.IsWorking())
            {
                if (!isIgniting) isIgniting = true;
            }
            else
            {
                isIgniting = false;
            }

            if (engine.IsWorking())
            {
                // While the engine runs, any engine-off sound is cut. IgnitionOn starts only when
                // no instance is held, so it is not restarted on every frame.
                StopEvent(ref IgnitionOff, true);

                if (ObjectUtil.IsNull(IgnitionOn))
                {
                    IgnitionOn = PlayEvent(ignitionOnEvent, vehicleService.MainVehicle.Model3D);
                    // Stall is only forgotten here, not stopped.
                    Stall = null;
                }
            }
            else
            {
                // A stall while IgnitionOn is held replaces it with the Calado event. Because
                // IgnitionOn is then null, the engine-off branch below is skipped, so a stall does
                // not also play the off sound.
                if (engine.IsStalled())
                {
                    if (ObjectUtil.IsNotNull(IgnitionOn))
                    {
                        StopEvent(IgnitionOn, true);
                        IgnitionOn = null;

                        if (ObjectUtil.IsNull(Stall))
                            Stall = PlayEvent(AudioConstants.Event.Calado, vehicleService.MainVehicle.Model3D);
                    }
                }

                // Reached when the engine stopped without stalling: the off sound starts once and
                // the running sound is stopped.
                if (ObjectUtil.IsNotNull(IgnitionOn))
                {
                    if (ObjectUtil.IsNull(IgnitionOff))
                    {
                        IgnitionOff = PlayEvent(ignitionOffEvent, vehicleService.MainVehicle.Model3D);
                    }

                    StopEvent(IgnitionOn, true);
                    IgnitionOn = null;
                }
            }
        }


        protected override void FinalizeManager()
        {
            StopEvent(ref IgnitionOn, true);
            StopEvent(ref IgnitionOff, true);
            StopEvent(ref Stall, true);
            StopEvent(ref _currentEvent, true);
        }

        private AudioID ignitionOnEvent = AudioConstants.Event.Encendido_On;
        private AudioID ignitionOffEvent = AudioConstants.Event.Motor_Off;
        private bool isIgniting = false;


        private PlayingAudioId IgnitionOn = null;
        private PlayingAudioId IgnitionOff = null;
        private PlayingAudioId Stall = null;
    }
}
