/*
 * Drives truck or van engine audio. Each frame sends rpm and speed parameters, then starts or
 * stops the ignition-in, running, stall, shutdown and retarder events according to the engine and
 * ignition states. When the vehicle reports ready, the component lookups and the retarder
 * subscription are made, and isVan swaps in the 4x4 event IDs, so isVan must be set before then.
 * The IgnitionOn handle also serves as the flag that the running sound is active: retarder
 * positions apply only while it is non-null.
 */
using UnityEngine;
using Zenject;
using VehicleDynamics;

namespace TellaDor.Services.Audio.Managers
{
    public class TruckIgnitionAudioManager : BaseAudioManager
    {
        #region Publics
        /// <summary>
        /// Engine rpm between these bounds is scaled to 0..100 for the Rpm parameter.
        /// </summary>
        public int minRPM = 550;
        public int maxRPM = 2500;

        /// <summary>
        /// True if the vehicle is a Van, which uses the 4x4 ignition sounds.
        /// </summary>
        public bool isVan = false;
        #endregion

        #region Privates
        /// <summary>
        /// These defaults are replaced by the 4x4 events in onServiceReady when isVan is set.
        /// </summary>
        private AudioID ignitionOnEvent = AudioConstants.Event.Motor_On;
        private AudioID ignitionInEvent = AudioConstants.Event.Motor_In;
        private AudioID ignitionOffEvent = AudioConstants.Event.Motor_Off;


        /// <summary>
        /// Each handle stays null while its event is not playing, and the null checks below rely on
        /// that.
        /// </summary>
        private PlayingAudioId IgnitionIn = null;
        private PlayingAudioId IgnitionOn = null;
        private PlayingAudioId IgnitionOff = null;
        private PlayingAudioId Retarder = null;
        private PlayingAudioId Stall = null;

        #endregion

        #region Managers

        [Inject] 
        private IVehicleService vehicleService;

        [Inject]
        private IDataBusService _databus;

        IVehicle vehicleQuery;
        IEngine engine;
        IIgnitionController ignitionController;

        protected override void InitManager()
        {
            base.InitManager();

            vehicleService.SubscribeVehicleReady(() => onServiceReady());
        }

        private void onServiceReady()
        {
            vehicleQuery = vehicleService.MainVehicle.Dynamics;

            this.engine = vehicleQuery.GetInteriorComponent<IEngine>();
            this.ignitionController = vehicleQuery.GetInteriorComponent<IIgnitionController>();

            _databus.SubscribeOnChangeValue(DataBusKey.Retarder, ChangeRetarder);

            // Starts from retarder position 0 and outside a tunnel.
            SetState(AudioConstants.State.Retarder_Position0);
            SetState(AudioConstants.State.Tunnel_Out);

            // isVan is read only here, so changing it later does not swap the events back or
            // forth.
            if (isVan)
            {
                ignitionOnEvent = AudioConstants.Event.Motor_On_4x4;
                ignitionInEvent = AudioConstants.Event.Motor_In_4x4;
                ignitionOffEvent = AudioConstants.Event.Motor_Off_4x4;

            }
        }

        protected override void UpdateManager()
        {
            // Set audio parameter of engine rpm to variable rpm of the vehicle.
            SetValue(AudioConstants.Parameters.Rpm, MathUtils.Scale(this.engine.Rpm(), this.minRPM, this.maxRPM, 0, 100));


            // Vans additionally get RPM_4x4, scaled to 0..1 rather than 0..100.
            if (isVan)
                SetValue(AudioConstants.Parameters.RPM_4x4, MathUtils.Scale(this.engine.Rpm(), this.minRPM, this.maxRPM, 0, 1));

            float speedKmPerHour = vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour();
            // Absolute speed is mapped from the 0..130 km/h range to 0..1, so reversing also
            // raises the parameter.
            float valueScaledToVelocityRange = MathUtils.Scale(Mathf.Abs(speedKmPerHour), 0, 130, 0, 1);
            SetValue(AudioConstants.Parameters.Velocity, valueScaledToVelocityRange, vehicleService.MainVehicle.Model3D);

            // If the engine is working.
            if (this.engine.IsWorking())
            {
                // A restarted engine cuts any shutdown sound that is still playing.
                if(ObjectUtil.IsNotNull(IgnitionOff))
                {
                    StopEvent(IgnitionOff);
                    IgnitionOff = null;
                }
                // If the vehicle is not driving already playing the ignition on sound.
                if (ObjectUtil.IsNull(this.IgnitionOn))
                {
                    // Retarder_On is started at the first running frame and the handle is kept, so
                    // it is not started again.
                    if (ObjectUtil.IsNull(this.Retarder))
                    {
                        this.Retarder = PlayEvent(AudioConstants.Event.Retarder_On, vehicleService.MainVehicle.Model3D);

                    }
                    IgnitionOn = PlayEvent(ignitionOnEvent, vehicleService.MainVehicle.Model3D);
                    // Clearing Stall lets a later stall play Motor_Out again.
                    Stall = null;

                }
            }
            // If the engine is not working.
            else
            {

                // A stall stops the running sound and plays Motor_Out; IgnitionOn is then null, so
                // the shutdown block below is skipped and a stall never also plays the off sound.
                if (this.engine.IsStalled())
                {
                    if (ObjectUtil.IsNotNull(this.IgnitionOn))
                    {
                        this.StopEvent(this.IgnitionOn);
                        this.IgnitionOn = null;

                        if (ObjectUtil.IsNull(Stall))
                            Stall = PlayEvent(AudioConstants.Event.Motor_Out, vehicleService.MainVehicle.Model3D);
                    }
                }

                // A normal shutdown plays the off sound, stops the running sound and resets the
                // retarder to position 0.
                if (ObjectUtil.IsNotNull(IgnitionOn))
                {
                    // Plays the ignition off sound if it is not playing already and stops the ignition on sound.

                    if (ObjectUtil.IsNull(IgnitionOff))

                    {
                        IgnitionOff = PlayEvent(ignitionOffEvent, vehicleService.MainVehicle.Model3D);

                    }
                    this.StopEvent(this.IgnitionOn);
                    IgnitionOn = null;
                    SetState(AudioConstants.State.Retarder_Position0);


                }
            }

            // If the ignision is in Ignition position play the ignition in sound.
            if (this.ignitionController.Status == IgnitionState.Ignite && ObjectUtil.IsNull(IgnitionOn))
            {
                // Ignition-in plays while the key is at Ignite and the running sound is not
                // active; once the engine sound starts or the key leaves Ignite, it is stopped.
                if (ObjectUtil.IsNull(this.IgnitionIn))
                {
                    IgnitionIn = PlayEvent(ignitionInEvent, vehicleService.MainVehicle.Model3D);

                }
            }
            else
            {
                if (ObjectUtil.IsNotNull(this.IgnitionIn))
                {
                    this.StopEvent(this.IgnitionIn);
                    IgnitionIn = null;
                }


            }
        }

        private void ChangeRetarder(DataBusObject obj)
        {
            // While the engine sound is off, any retarder value forces position 0.
            if (ObjectUtil.IsNull(this.IgnitionOn))
            {
                SetState(AudioConstants.State.Retarder_Position0);
            }
            else
            {
                // Values 0 to 4 map to their own position; any other value, such as 7 or -1, falls
                // to Position5.
                switch ((int)obj.Value)
                {
                    case 0:
                        SetState(AudioConstants.State.Retarder_Position0);
                        break;
                    case 1:
                        SetState(AudioConstants.State.Retarder_Position1);
                        break;
                    case 2:
                        SetState(AudioConstants.State.Retarder_Position2);
                        break;
                    case 3:
                        SetState(AudioConstants.State.Retarder_Position3);
                        break;
                    case 4:
                        SetState(AudioConstants.State.Retarder_Position4);
                        break;
                    default:
                        SetState(AudioConstants.State.Retarder_Position5);
                        break;
                }
            }
        }
        protected override void FinalizeManager()
        {
            this.StopEvent(ref this.IgnitionOn);
            this.StopEvent(ref this.IgnitionIn);
        }
        #endregion
    }
}
