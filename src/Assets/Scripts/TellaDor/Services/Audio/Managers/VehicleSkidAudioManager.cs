/*
 * Produces tyre-skid and rolling-surface sounds for the main vehicle. On every frame UpdateManager
 * feeds speed to the audio and smooths a skid intensity from the grounded wheels' slip. It plays
 * Skid_On or Skid_Off on the frame that intensity crosses the threshold in either direction, and
 * moves the skid emitter opposite the normalized acceleration. Two sources write the same switch
 * groups: CalculateFloor reacts to the physic material under the first wheel, and environment
 * modifiers map through three lookup tables, both at start and on each OnModifierEnabled event.
 * Whichever source set a switch most recently wins.
 */
using System.Collections.Generic;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Sensor;
using VehiclePhysics;
using static VehiclePhysics.VehicleBase;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class VehicleSkidAudioManager : BaseAudioManager
    {
        /// <summary>
        /// These are compared by reference against the first wheel's ground material; being public,
        /// they can be assigned in the Unity Inspector.
        /// </summary>
        public PhysicMaterial _asphaltMaterial;
        public PhysicMaterial _grassMaterial;
        public PhysicMaterial _sandMaterial;
        public PhysicMaterial _gravelMaterial;
        /// <summary>
        /// Material CalculateFloor last acted on, so it reacts only when the surface changes.
        /// </summary>
        private PhysicMaterial _lastMaterial;

        /// <summary>
        /// A smoothed intensity at or above SkidThreshold counts as skidding. deadZone is the
        /// smallest absolute x of the normalized acceleration that still updates the skid direction
        /// and emitter position.
        /// </summary>
        private const float SkidThreshold = 0.55f;
        private const float deadZone = 0.15f;

        [Inject] private IVehicleService vehicleService;
        [Inject] private IEnvironmentService environmentService;

        private IWheels vehicleWheels;
        private ISensorController sensorController;
        private IVehicle vehicle;

        /// <summary>
        /// Each table maps an environment modifier to the switch set on the skid, skid-off or
        /// rolling sound. A None_ entry means the modifier leaves that switch unchanged.
        /// </summary>
        private Dictionary<EnvironmentParams.TModifiers, AudioGroupID> skidSwitchs;
        private Dictionary<EnvironmentParams.TModifiers, AudioGroupID> skidOffSwitchs;
        private Dictionary<EnvironmentParams.TModifiers, AudioGroupID> rollingSwitchs;

        private PlayingAudioId roadEvent;

        /// <summary>
        /// skidMinSlip and skidMaxSlip bound each wheel's slip times load. skidIntensity scales the
        /// summed result, and skidRatioChangeRate sets how fast the smoothed value follows it per
        /// second.
        /// </summary>
        public float skidMinSlip = 0.2f;
        public float skidMaxSlip = 7.0f;
        public float skidIntensity = 0.6f;
        public float skidRatioChangeRate = 40;

        private float totalSkidIntensity = 0;
        private bool wasSkidding = false;
        /// <summary>
        /// Child of the vehicle model, so the local position set in SetPosition moves the skid
        /// emitter relative to the car.
        /// </summary>
        private GameObject skidSoundPosition;

        protected override void InitManager()
        {
            // The tables must exist before SetInitialSwitch or any modifier event, because the
            // setters call ContainsKey on them directly.
            InitEnvironmentSwitchs();

            vehicleWheels = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IWheels>();
            sensorController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISensorController>();
            totalSkidIntensity = 0;
            vehicle = vehicleService.MainVehicle.Dynamics;

            // Created before SetInitialSwitch because the skid and skid-off switches are set on
            // this object.
            skidSoundPosition = new GameObject("Skid Sound Position");
            skidSoundPosition.transform.parent = vehicleService.MainVehicle.Model3D.transform;
            
            SetInitialSwitch();
            environmentService.OnModifierEnabled += OnEnvironmentChange;

        }

        private void SetInitialSwitch()
        {
            // Applied modifiers are replayed in list order, so when two of them map to the same
            // switch group the later one wins.
            foreach (var modifierApplied in environmentService.EnvironmentConfig.ModifiersApplied)
            {
                SetSwitchs(modifierApplied);
            }
        }

        protected override void FinalizeManager()
        {
            // Unsubscribing first keeps a late modifier event from reaching the tables after they
            // are cleared and nulled.
            environmentService.OnModifierEnabled -= OnEnvironmentChange;
            skidSwitchs?.Clear();
            skidOffSwitchs?.Clear();
            rollingSwitchs?.Clear();

            skidSwitchs = null;
            skidOffSwitchs = null;
            rollingSwitchs = null;
        }

        protected override void UpdateManager()
        {
            SetValue(AudioConstants.Parameters.Velocidad, Mathf.Abs(vehicle.VehicleRigidbody.SpeedInKilometersPerHour()));

            CalculateSkidIntensity();
            CalculateFloor();

            // wasSkidding remembers last frame's result, so Skid_On and Skid_Off play only on the
            // frame the threshold is crossed, not on every frame while it holds.
            if (StartedToSkid())
            {
                wasSkidding = true;
                PlayEvent(AudioConstants.Event.Skid_On, skidSoundPosition);
            }

            if (FinishedSkidding())
            {
                wasSkidding = false;
                PlayEvent(AudioConstants.Event.Skid_Off, skidSoundPosition);
            }

            // Direction is the absolute lateral component, so left and right slides give the same
            // value. Below deadZone the last direction and emitter position are kept.
            if (IsSkidding() && HasLateralVelocity())
            {
                SetValue(AudioConstants.Parameters.Skid_Direction, LateralVelocity(), skidSoundPosition);
                SetPosition();
            }
        }

        private void SetPosition()
        {
            // Negated normalized acceleration in model-local space, so the emitter sits on the
            // side opposite the acceleration vector.
            skidSoundPosition.transform.localPosition = -sensorController.AccelerationNormalized;
        }

        private void OnEnvironmentChange(IModifierEnvironment environmentModifier)
        {
            SetSwitchs(environmentModifier);
        }

        private bool StartedToSkid()
        {
            return !wasSkidding && IsSkidding();
        }

        private bool FinishedSkidding()
        {
            return wasSkidding && !IsSkidding();
        }

        private bool IsSkidding()
        {
            return totalSkidIntensity >= SkidThreshold;
        }

        private bool HasLateralVelocity()
        {
            return LateralVelocity() > deadZone;
        }

        private float LateralVelocity()
        {
            return Mathf.Abs(sensorController.AccelerationNormalized.x);
        }

        private void CalculateSkidIntensity()
        {
            float newSkidIntensity = 0f;

            // Airborne wheels add nothing. Each grounded wheel adds InverseLerp of slip times
            // load: 0 at or below skidMinSlip and 1 at or above skidMaxSlip. The sum therefore
            // ranges from 0 to the number of grounded wheels.
            foreach (WheelState wheelState in vehicleWheels.WheelStates())
            {
                if (!wheelState.grounded)
                {
                    continue;
                }

                newSkidIntensity += Mathf.InverseLerp(skidMinSlip, skidMaxSlip, wheelState.combinedTireSlip * wheelState.normalizedLoad);
            }

            // Mathf.Lerp clamps its factor to 0..1, so at 40 per second and 0.02 s frames the
            // value closes 80% of the gap on each frame. Example: four wheels each at slip times
            // load 3.6 give 0.5 each, a sum of 2.0 and a target of 1.2. From 0, one frame reaches
            // 0.96, past the 0.55 threshold. One wheel alone at 0.5 targets 0.3 and never skids.
            totalSkidIntensity = Mathf.Lerp(totalSkidIntensity, newSkidIntensity * skidIntensity, skidRatioChangeRate * Time.deltaTime);
        }

        private void CalculateFloor()
        {
            // Only the first wheel's surface is used; a missing or empty wheel array leaves the
            // surface state as it was.
            if (ObjectUtil.IsNull(vehicleWheels) || ObjectUtil.IsNull(vehicleWheels.WheelStates()) || vehicleWheels.WheelStates().Length == 0) return;
            
            WheelState wheelState = vehicleWheels.WheelStates()[0];

            // Nothing happens while that wheel is airborne or still on the same material, so
            // switches and the rolling event change only on a surface change.
            if (!wheelState.grounded || _lastMaterial == wheelState.groundMaterial.physicMaterial) return;

            // Sand and gravel share the earth switches. A material matching none of the four
            // fields sets no switch here, yet the rolling event below is still restarted and the
            // material is recorded.
            if (wheelState.groundMaterial.physicMaterial == _asphaltMaterial)
            {
                SetSwitch(AudioConstants.Switch.Skid_Off_Skid_Off_Dry, skidSoundPosition);
                SetSwitch(AudioConstants.Switch.Skid_Surface_Skid_Dry, skidSoundPosition);
                SetSwitch(AudioConstants.Switch.Rolling_Asphalt, vehicleService.MainVehicle.Model3D);

            }
            else if (wheelState.groundMaterial.physicMaterial == _grassMaterial)
            {
                SetSwitch(AudioConstants.Switch.Skid_Off_Skid_Off_Earth, skidSoundPosition);
                SetSwitch(AudioConstants.Switch.Skid_Surface_Skid_Grass, skidSoundPosition);
                SetSwitch(AudioConstants.Switch.Rolling_Grass, vehicleService.MainVehicle.Model3D);
            }
            else if(wheelState.groundMaterial.physicMaterial == _sandMaterial || wheelState.groundMaterial.physicMaterial == _gravelMaterial)
            {
                SetSwitch(AudioConstants.Switch.Skid_Off_Skid_Off_Earth, skidSoundPosition);
                SetSwitch(AudioConstants.Switch.Skid_Surface_Skid_Earth, skidSoundPosition);
                SetSwitch(AudioConstants.Switch.Rolling_Earth, vehicleService.MainVehicle.Model3D);
            }

            // The previous rolling event is stopped before a new one starts, so at most one is
            // held.
            if (ObjectUtil.IsNotNull(roadEvent))
            {
                StopEvent(roadEvent, true);
                roadEvent = null;
            }

            roadEvent = PlayEvent(AudioConstants.Event.Rolling_On, vehicleService.MainVehicle.Model3D);

            // Recorded after the switches so later frames skip this material until the wheel lands
            // on another.
            _lastMaterial = wheelState.groundMaterial.physicMaterial;
        }

        private void SetSwitchs(IModifierEnvironment modifier)
        {
            SetSkidSwitch(modifier);
            SetSkidOffSwitch(modifier);
            SetRollingSwitch(modifier);
        }
        

        private void SetSkidSwitch(IModifierEnvironment environment)
        {
            // Modifiers missing from the table are ignored instead of failing on lookup.
            if (!skidSwitchs.ContainsKey(environment.ModifierType)) return;

            SetSwitchIfNotNone(skidSwitchs[environment.ModifierType], skidSoundPosition);
        }

        private void SetSkidOffSwitch(IModifierEnvironment environment)
        {
            if (!skidOffSwitchs.ContainsKey(environment.ModifierType)) return;

            SetSwitchIfNotNone(skidOffSwitchs[environment.ModifierType], skidSoundPosition);
        }

        private void SetRollingSwitch(IModifierEnvironment environment)
        {
            if (!rollingSwitchs.ContainsKey(environment.ModifierType)) return;

            SetSwitchIfNotNone(rollingSwitchs[environment.ModifierType], vehicleService.MainVehicle.Model3D);
        }

        private void SetSwitchIfNotNone(AudioGroupID switchId, GameObject go)
        {
            // None_ leaves the current switch as it was. For example, FOG or WIND do not override
            // a surface set by an earlier modifier or by CalculateFloor.
            if (switchId == AudioConstants.Switch.None_) return;

            SetSwitch(switchId, go);
        }

        private void InitEnvironmentSwitchs()
        {
            skidSwitchs = new Dictionary<EnvironmentParams.TModifiers, AudioGroupID>()
            {
                {EnvironmentParams.TModifiers.SUNNY, AudioConstants.Switch.Skid_Surface_Skid_Dry },
                {EnvironmentParams.TModifiers.CLOUDY, AudioConstants.Switch.Skid_Surface_Skid_Dry },
                {EnvironmentParams.TModifiers.RAINY, AudioConstants.Switch.Skid_Surface_Skid_Wet} ,
                {EnvironmentParams.TModifiers.ICY, AudioConstants.Switch.Skid_Surface_Skid_Frozen },
                {EnvironmentParams.TModifiers.HAIL, AudioConstants.Switch.Skid_Surface_Skid_Wet },
                {EnvironmentParams.TModifiers.FOG, AudioConstants.Switch.None_ },
                {EnvironmentParams.TModifiers.WIND, AudioConstants.Switch.None_ },
                {EnvironmentParams.TModifiers.AQUAPLANING, AudioConstants.Switch.Skid_Surface_Skid_Wet },
                {EnvironmentParams.TModifiers.OIL, AudioConstants.Switch.Skid_Surface_Skid_Oil},
                {EnvironmentParams.TModifiers.DEGRADED_ASPHALT, AudioConstants.Switch.Skid_Surface_Skid_Bad_Asphalt},
                {EnvironmentParams.TModifiers.ICY_ADHERENCE, AudioConstants.Switch.Skid_Surface_Skid_Frozen},
                {EnvironmentParams.TModifiers.SNOW, AudioConstants.Switch.Skid_Surface_Skid_Wet},
            };

            // The skid-off table has only dry and wet variants, so the icy, oily and snowy
            // modifiers fall back to wet, and degraded asphalt falls back to dry.
            skidOffSwitchs = new Dictionary<EnvironmentParams.TModifiers, AudioGroupID>()
            {
                {EnvironmentParams.TModifiers.SUNNY, AudioConstants.Switch.Skid_Off_Skid_Off_Dry },
                {EnvironmentParams.TModifiers.CLOUDY, AudioConstants.Switch.Skid_Off_Skid_Off_Dry },
                {EnvironmentParams.TModifiers.RAINY, AudioConstants.Switch.Skid_Off_Skid_Off_Wet} ,
                {EnvironmentParams.TModifiers.ICY, AudioConstants.Switch.Skid_Off_Skid_Off_Wet},
                {EnvironmentParams.TModifiers.HAIL, AudioConstants.Switch.Skid_Off_Skid_Off_Wet},
                {EnvironmentParams.TModifiers.FOG, AudioConstants.Switch.None_ },
                {EnvironmentParams.TModifiers.WIND, AudioConstants.Switch.None_ },
                {EnvironmentParams.TModifiers.AQUAPLANING, AudioConstants.Switch.Skid_Off_Skid_Off_Wet },
                {EnvironmentParams.TModifiers.OIL, AudioConstants.Switch.Skid_Off_Skid_Off_Wet },
                {EnvironmentParams.TModifiers.DEGRADED_ASPHALT, AudioConstants.Switch.Skid_Off_Skid_Off_Dry },
                {EnvironmentParams.TModifiers.ICY_ADHERENCE, AudioConstants.Switch.Skid_Off_Skid_Off_Wet },
                {EnvironmentParams.TModifiers.SNOW, AudioConstants.Switch.Skid_Off_Skid_Off_Wet },
            };

            rollingSwitchs = new Dictionary<EnvironmentParams.TModifiers, AudioGroupID>()
            {
                {EnvironmentParams.TModifiers.SUNNY, AudioConstants.Switch.Rolling_Asphalt },
                {EnvironmentParams.TModifiers.CLOUDY, AudioConstants.Switch.Rolling_Asphalt },
                {EnvironmentParams.TModifiers.RAINY, AudioConstants.Switch.Rolling_Water} ,
                {EnvironmentParams.TModifiers.ICY, AudioConstants.Switch.Rolling_Frozen},
                {EnvironmentParams.TModifiers.HAIL, AudioConstants.Switch.Rolling_Water },
                {EnvironmentParams.TModifiers.FOG, AudioConstants.Switch.None_ },
                {EnvironmentParams.TModifiers.WIND, AudioConstants.Switch.None_ },
                {EnvironmentParams.TModifiers.AQUAPLANING, AudioConstants.Switch.Rolling_Water },
                {EnvironmentParams.TModifiers.OIL, AudioConstants.Switch.Rolling_Oil},
                {EnvironmentParams.TModifiers.DEGRADED_ASPHALT, AudioConstants.Switch.Rolling_Bad_Asphalt},
                {EnvironmentParams.TModifiers.ICY_ADHERENCE, AudioConstants.Switch.Rolling_Frozen},
                {EnvironmentParams.TModifiers.SNOW, AudioConstants.Switch.Rolling_Water},
            };
        }
    }
}
