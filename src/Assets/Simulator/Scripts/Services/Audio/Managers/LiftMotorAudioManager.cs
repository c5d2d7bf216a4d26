/*
 * Drives the lift's motor and reverse sounds from the engine, ignition and gearbox, which the
 * vehicle-ready callback resolves before updates start. Each frame it updates the velocity and rpm
 * parameters, then compares the ignition status with the previous frame's to catch start and stop.
 * Held handles make each start, stop and reverse event play only once per transition.
 */
namespace TellaDor.Services.Audio.Managers
{
    using UnityEngine;
    using VehicleDynamics;
    using VehiclePhysics;
    using Zenject;

    public class LiftMotorAudioManager : BaseAudioManager
    {
        [Inject] private IVehicleService vehicleService = null;

        private IVehicle vehicleQuery = null;
        private IGearbox gearboxController = null;
        private VehicleDynamics.IEngine engine = null;
        private IIgnitionController ignitionController = null;

        /// <summary>
        /// A non-null handle means that event already played in the current on or off period;
        /// clearing it allows the next transition to play it again.
        /// </summary>
        private PlayingAudioId IgnitionIn = null;
        private PlayingAudioId IgnitionOn = null;
        private PlayingAudioId IgnitionOff = null;
        private PlayingAudioId Backwards = null;

        /// <summary>
        /// Ignition status from the previous frame, used to detect transitions.
        /// </summary>
        private IgnitionState lastState = IgnitionState.Off;

        protected override void InitManager()
        {
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            vehicleQuery = vehicleService.MainVehicle.Dynamics;
            ignitionController = vehicleQuery.GetInteriorComponent<IIgnitionController>();
            engine = vehicleQuery.GetInteriorComponent<VehicleDynamics.IEngine>();
            gearboxController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IGearbox>();
        }

        protected override void UpdateManager()
        {
            // Lift speeds are low: 0–13 km/h maps onto 0–1, and rpm 0–2500 likewise.
            SetValue(AudioConstants.Parameters.Velocity, MathUtils.Scale(Mathf.Abs(vehicleQuery.VehicleRigidbody.SpeedInKilometersPerHour()), 0f, 13f, 0f, 1f));
            SetValue(AudioConstants.Parameters.Rpm, MathUtils.Scale(engine.Rpm(), 0f, 2500f, 0f, 1f));

            if (engine.IsWorking())
            {
                // Start sounds play only on the frame the ignition leaves Off for Drive or Ignite
                // while the engine runs; for example, status Off in one frame and Ignite in the
                // next plays Motor_In and Motor_On.
                if (lastState == IgnitionState.Off && (ignitionController.Status == IgnitionState.Drive || ignitionController.Status == IgnitionState.Ignite))
                {
                    if (ObjectUtil.IsNull(IgnitionIn)) IgnitionIn = PlayEvent(AudioConstants.Event.Motor_In, vehicleService.MainVehicle.Model3D);
                    if (ObjectUtil.IsNull(IgnitionOn)) IgnitionOn = PlayEvent(AudioConstants.Event.Motor_On, vehicleService.MainVehicle.Model3D);

                    // Clears the stop handle so the next shutdown can play Motor_Off.
                    IgnitionOff = null;
                }

                // Gear -1 is reverse; the reverse loop runs while it stays selected and stops on
                // any other gear.
                if (gearboxController.Gear() == -1)
                {
                    if (ObjectUtil.IsNull(Backwards)) Backwards = PlayEvent(AudioConstants.Event.Reverse_On, vehicleService.MainVehicle.Model3D);
                }
                else
                {
                    StopEvent(ref Backwards, true);
                }
            }
            else
            {
                // Motor_Off plays once, on the frame the ignition turns Off after being on.
                if (lastState != IgnitionState.Off && ignitionController.Status == IgnitionState.Off && ObjectUtil.IsNull(IgnitionOff)) IgnitionOff = PlayEvent(AudioConstants.Event.Motor_Off, vehicleService.MainVehicle.Model3D);

                // The start handles are dropped without stopping them, so the next start plays
                // them again.
                IgnitionIn = null;
                IgnitionOn = null;
                
                StopEvent(ref Backwards, true);
            }

            // Stored after both branches, so the next frame compares against this frame's status.
            lastState = ignitionController.Status;
        }

        protected override void FinalizeManager()
        {
            StopEvent(ref IgnitionOn, true);
            StopEvent(ref IgnitionIn, true);
            StopEvent(ref IgnitionOff, true);
            StopEvent(ref Backwards, true);
        }
    }
}
