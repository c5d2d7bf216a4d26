/*
 * Plays the vehicle's skid and rolling-surface sounds from per-wheel state. InitManager caches the
 * wheel states, the VPAudio skid settings and the optional lean controller from the main vehicle,
 * and starts the surface event. Each UpdateManager call sends the speed and lean parameters,
 * smooths a skid intensity summed over the grounded wheels, and sets the surface switches from the
 * first wheel's ground material. Skidding is edge-triggered through wasSkidding, so Skid_On starts
 * once when the intensity reaches the threshold and Skid_Off plays once when it falls back.
 * FinalizeManager stops the three held events.
 */
using VehicleDynamics;
using UnityEngine;
using VehicleDynamics.Sensor;
using VehiclePhysics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class SkidAndWheelsAudioManager : BaseAudioManager
    {
        #region Publics
        /// <summary>
        /// Compared by reference with the first wheel's ground physic material in CalculateFloor;
        /// each of the four materials selects one skid and rolling switch pair, and sand and gravel
        /// share the same pair.
        /// </summary>
        public PhysicMaterial _asphaltMaterial;

        public PhysicMaterial _grassMaterial;

        public PhysicMaterial _sandMaterial;

        public PhysicMaterial _gravelMaterial;
        #endregion

        #region Privates

        /// <summary>
        /// Smoothed sum of per-wheel skid amounts, so it can exceed 1 when several wheels slip at
        /// once.
        /// </summary>
        private float totalSkidIntensity = 0f;
        private bool wasSkidding = false;

        /// <summary>
        /// Material whose switches were last applied; while the wheel stays on it, the switches and
        /// the surface event are left alone.
        /// </summary>
        private PhysicMaterial _lastMaterial;

        /// <summary>
        /// Intensity at or above this value counts as skidding.
        /// </summary>
        const float SkidThreshold = 0.35f;

        [Inject]
        private IVehicleService vehicleService;

        private IWheels vehicleWheels;

        private ISensorController sensorController;

        private VPAudio vpAudio;

        private IVehicle vehicle;

        private IMotorcycleLean leanController;
        
        /// <summary>
        /// Playing-event handles stay null while their sound is not playing, and the null checks
        /// rely on that.
        /// </summary>
        private PlayingAudioId skidEvent;

        private PlayingAudioId roadEvent;

        private PlayingAudioId offEvent;

        #endregion

        #region Managers

        protected override void InitManager()
        {
            vehicleWheels = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IWheels>();
            vpAudio = vehicleService.MainVehicle.GetComponentInVehicle<VPAudio>();
            sensorController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISensorController>();
            totalSkidIntensity = 0f;
            roadEvent = PlayEvent(AudioConstants.Event.On_Surface_Wind,vehicleService.MainVehicle.Model3D);
            vehicle = vehicleService.MainVehicle.Dynamics;
            leanController = vehicle.GetInteriorComponent<IMotorcycleLean>();
        }

        protected override void FinalizeManager()
        {
            StopEvent(ref roadEvent);
            StopEvent(ref skidEvent);
            StopEvent(ref offEvent);
        }

        protected override void UpdateManager()
        {
            // The absolute value keeps the speed parameter positive when reversing.
            SetValue(AudioConstants.Parameters.Velocidad, Mathf.Abs(vehicle.VehicleRigidbody.SpeedInKilometersPerHour()));

            // Only vehicles that have a lean controller send the tilt parameter.
            if(ObjectUtil.IsNotNull(leanController))
                SetValue(AudioConstants.Parameters.Tilt, Mathf.Abs(leanController.LeanInput));

            // Intensity is computed before the start and finish checks so that they see this
            // frame's value.
            CalculateSkidIntensity();
            CalculateFloor();

            if (StartedToSkid())
            {
                wasSkidding = true;

                if(ObjectUtil.IsNull(skidEvent))
                    skidEvent = PlayEvent(AudioConstants.Event.Skid_On,vehicleService.MainVehicle.Model3D);
            }

            if (FinishedSkidding())
            {
                wasSkidding = false;
                // Skid_Off is started at every skid end; its handle is kept only so that
                // FinalizeManager can stop the latest one.
                offEvent = PlayEvent(AudioConstants.Event.Skid_Off, vehicleService.MainVehicle.Model3D);
                if(ObjectUtil.IsNotNull(skidEvent))
                {
                    StopEvent(skidEvent);
                    skidEvent = null; 
                }

            }
            
        }
        #endregion

        private bool StartedToSkid()
        {
            return  !wasSkidding && IsSkidding();
        }

        private bool FinishedSkidding()
        {
            return  wasSkidding && !IsSkidding();
        }

        private bool IsSkidding()
        {
            return totalSkidIntensity >= SkidThreshold;
        }

        private void CalculateSkidIntensity()
        {
            var totalIntensity = 0f;

            foreach (var w in vehicleWheels.WheelStates())
            {
                if (!w.grounded) continue;
                // InverseLerp clamps to 0..1; with skidMinSlip 0.2 and skidMaxSlip 0.6, a slip
                // times load of 0.4 adds 0.5, and anything at or above 0.6 adds 1.
                totalIntensity += Mathf.InverseLerp(vpAudio.wheels.skidMinSlip, vpAudio.wheels.skidMaxSlip, w.combinedTireSlip * w.normalizedLoad);
            }

            // Lerp moves a fraction rate times deltaTime of the way toward the target, clamped to
            // 1; with a rate of 5 at 0.02 s per frame it covers 10% of the gap each frame.
            totalSkidIntensity = Mathf.Lerp(totalSkidIntensity, totalIntensity * vpAudio.wheels.skidIntensity, vpAudio.wheels.skidRatioChangeRate * Time.deltaTime);
        }

        private void CalculateFloor()
        {
            // Only the first wheel decides the surface; while it is airborne the previous surface
            // stays in effect.
            var wheelState = vehicleWheels.WheelStates()[0];

            if (!wheelState.grounded)
                return;
            
            if (_lastMaterial != wheelState.groundMaterial.physicMaterial)
            {
                if(ObjectUtil.IsNotNull(roadEvent))
                {
                    StopEvent(roadEvent);
                    roadEvent = null;
                }
                // A material matching none of the four leaves the switches unchanged, but it is
                // still recorded and the surface event is restarted.
                if (wheelState.groundMaterial.physicMaterial == _asphaltMaterial)
                {
                    SetSwitch(AudioConstants.Switch.Skid_Skid_Asfalto, vehicleService.MainVehicle.Model3D);
                    SetSwitch(AudioConstants.Switch.Rodadura_Rodadura_Asfalto,vehicleService.MainVehicle.Model3D);
                }
                else if (wheelState.groundMaterial.physicMaterial == _grassMaterial)
                {
                    SetSwitch(AudioConstants.Switch.Skid_Skid_Hierba,vehicleService.MainVehicle.Model3D);
                    SetSwitch(AudioConstants.Switch.Rodadura_Rodadura_Hierba,vehicleService.MainVehicle.Model3D);
                }
                else if (wheelState.groundMaterial.physicMaterial == _sandMaterial || 
                         wheelState.groundMaterial.physicMaterial == _gravelMaterial)
                {
                    SetSwitch(AudioConstants.Switch.Skid_Skid_Tierra,vehicleService.MainVehicle.Model3D);
                    SetSwitch(AudioConstants.Switch.Rodadura_Rodadura_Tierra,vehicleService.MainVehicle.Model3D);
                }
                if (ObjectUtil.IsNull(roadEvent))
                    roadEvent = PlayEvent(AudioConstants.Event.On_Surface_Wind,vehicleService.MainVehicle.Model3D);
                _lastMaterial = wheelState.groundMaterial.physicMaterial;
            }
        }
    }
}
