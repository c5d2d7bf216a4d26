/*
 * Keeps the weather, thunder, forest, tunnel and aquaplaning sounds in step with the environment
 * service and the player's vehicle. Setup wires events from the environment, sky, camera and
 * vehicle services, and defers the first full refresh until the environment service reports ready.
 * Each configuration change goes through OnEnvConfiguration, which picks a weather switch from a
 * table keyed by modifier and indexed by intensity. Tunnel entry and exit share the isInsideTunnel
 * flag, which silences weather and thunder while under a roof. Each frame, vehicle speed drives
 * the aquaplaning parameter.
 */
namespace TellaDor.Services.Audio.Managers
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Configuration;
    using EnvironmentService;
    using static TellaDor.Services.EnvironmentService.EnvironmentParams;
    using Zenject;
    using System;

    public class EnvironmentAudioManager : BaseAudioManager
    {
        [Inject] private IEnvironmentService environmentService = null;
        [Inject] private VehicleDynamics.IVehicleService vehicleService = null;
        [Inject] private ICoroutineService coroutineService = null;
        [Inject] private IAWSCameraService cameraService = null;
        [Inject] private IGlobalSceneryService _globalSceneryService = null;
        [Inject] private IContextService contextService = null;
        private bool isInsideTunnel = false;
        private bool wasNight = false;
        /// <summary>
        /// Weather switch per modifier type, indexed by the configuration's intensity cast to int;
        /// every list has four entries, with None_ at index 0.
        /// </summary>
        private Dictionary<TModifiers, List<AudioGroupID>> environmentSwitchs = null;
        /// <summary>
        /// Handle of the running Weather_On loop, kept so the next configuration or a tunnel entry
        /// can stop it before anything replaces it.
        /// </summary>
        private PlayingAudioId env = null;
        private bool isForestScene = false;
        private PlayingAudioId forestOn = null;
        /// <summary>
        /// Handle of the Forest_Off event started on tunnel entry, stopped again on tunnel exit.
        /// </summary>
        private PlayingAudioId forestOff = null;
        private PlayingAudioId aquaplaning = null;
        private VehicleDynamics.IVehicle vehicle = null;

        protected override void InitManager()
        {
            InitEnvironmentSwitchs();

            environmentService.OnEnvConfiguration += OnEnvConfiguration;
            EnviroSky.instance.OnThunder += OnThunder;
            cameraService.OnCeilingChanged += OnCeilingChanged;
            // A completed spawn is treated like leaving a tunnel, so a respawned vehicle gets
            // weather back and the Tunnel_Out state.
            vehicleService.OnCompletedSpawn += OnExitTunnel;

            // Parents this emitter under the vehicle model with zeroed local position and
            // rotation, so every sound played on gameObject moves with the vehicle.
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(vehicleService.MainVehicle.Model3D.transform, transform);

            vehicle = vehicleService.MainVehicle.Dynamics;

            isForestScene = _globalSceneryService.SceneryData.IsForestScene;

            // Runs the first refresh now if the service is ready, otherwise on its ready event;
            // the null argument marks the direct call.
            if (environmentService.IsServiceReady) FinishInitialization(null);
            else environmentService.OnServiceReady += FinishInitialization;
        }

        protected override void UpdateManager()
        {
            // Maps vehicle speed from the 0–100 km/h range onto the 0–1 parameter range, so the
            // aquaplaning sound follows how fast the car is going.
            var value = MathUtils.Scale(vehicle.VehicleRigidbody.SpeedInKilometersPerHour(), 0f, 100f, 0f, 1f);
            SetValue(AudioConstants.Parameters.Aquaplaning, value);
        }

        private void FinishInitialization(IService service)
        {
            // Only the event path passes a non-null service, and only that path has a subscription
            // to remove.
            if (service != null) environmentService.OnServiceReady -= FinishInitialization;
            OnEnvConfiguration(environmentService.EnvironmentConfig);
            SetState(AudioConstants.State.Tunnel_Out);
        }

        protected override void FinalizeManager()
        {
            StopEvent(ref env, true);
            StopEvent(ref forestOn, true);
            PlayEvent(AudioConstants.Event.Weather_Off, gameObject);
            if (isForestScene)
            {
                StopEvent(ref forestOn, true);
                PlayEvent(AudioConstants.Event.Forest_Off, gameObject);
            }

            environmentService.OnEnvConfiguration -= OnEnvConfiguration;
            environmentSwitchs.Clear();
            environmentSwitchs = null;

            if (ObjectUtil.IsNotNull(EnviroSky.instance)) EnviroSky.instance.OnThunder -= OnThunder;
            coroutineService.StopCoroutine(this, PlayThunder());

            cameraService.OnCeilingChanged -= OnCeilingChanged;
            vehicleService.OnCompletedSpawn -= OnExitTunnel;
        }

        private void OnEnvConfiguration(IEnvironmentConfiguration environmentConfiguration)
        {
            // Forest ambience is updated first and regardless of the tunnel flag.
            SetForestAmbient(environmentConfiguration.CurrentDaytime);

            var environment = GetCurrentEnvironment();
            // None_ means no applied modifier has a weather sound at the current intensity, for
            // example sunny or fog only.
            if (environment == AudioConstants.Switch.None_ || isInsideTunnel)
            {
                PlayEvent(AudioConstants.Event.Weather_Off, gameObject);
            }
            else
            {
                SetSwitch(environment, gameObject);
                // The previous loop is stopped before the new one starts, so repeated
                // configurations never stack Weather_On instances.
                StopEvent(ref env, true);
                env = PlayEvent(AudioConstants.Event.Weather_On, gameObject);
            }

            if (environmentService.EnvironmentConfig.ModifiersApplied.Any(modifier => modifier is AquaplaningModifier))
            {
                // Starts the aquaplaning event only once while any AquaplaningModifier stays
                // applied; later configurations keep the same instance.
                if (ObjectUtil.IsNull(aquaplaning)) aquaplaning = PlayEvent(AudioConstants.Event.Aquaplaning, gameObject);
            }
            else
            {
                StopEvent(ref aquaplaning, true);
            }
        }

        private void OnThunder()
        {
            // Thunder is dropped while inside a tunnel; otherwise the lightning sound follows
            // after a random delay.
            if (isInsideTunnel) return;
            coroutineService.StartCoroutine(this, PlayThunder());
        }

        private IEnumerator<float> PlayThunder()
        {
            // The random delay of 0.5 to 3 seconds separates the sound from the visual flash by a
            // varying amount.
            yield return CoroutineUtils.WaitForSeconds(UnityEngine.Random.Range(0.5f, 3f));
            PlayEvent(AudioConstants.Event.Lightning, gameObject);
        }

        private void OnCeilingChanged(bool isRoofed)
        {
            if (isRoofed) OnEnterTunnel();
            else OnExitTunnel();
        }

        private void OnEnterTunnel()
        {
            // The flag is set first, so configuration changes and thunder arriving while roofed
            // stay silent.
            isInsideTunnel = true;
            StopEvent(ref env, true);
            PlayEvent(AudioConstants.Event.Weather_Off, gameObject);

            SetState(AudioConstants.State.Tunnel_In);

            if (isForestScene)
            {
                // The forest loop is swapped for Forest_Off while roofed; the null forestOn lets
                // SetForestAmbient restart it later.
                StopEvent(forestOn, true);
                forestOn = null;
                forestOff = PlayEvent(AudioConstants.Event.Forest_Off, gameObject);
            }
        }

        private void OnExitTunnel()
        {
            // The flag is cleared before the refresh so OnEnvConfiguration restores weather
            // instead of turning it off.
            isInsideTunnel = false;
            OnEnvConfiguration(environmentService.EnvironmentConfig);
            SetState(AudioConstants.State.Tunnel_Out);

            if (isForestScene)
            {
                // Stops any forest loop left running, including one the refresh may have just
                // started, and the tunnel's Forest_Off, then starts a single fresh Forest_On.
                StopEvent(ref forestOn, true);
                StopEvent(ref forestOff, true);
                forestOn = PlayEvent(AudioConstants.Event.Forest_On, gameObject);
            }
        }

        private AudioGroupID GetCurrentEnvironment()
        {
            AudioGroupID result = AudioConstants.Switch.None_;
            // The last applied modifier with a non-None_ switch wins; for example RAINY at
            // intensity 2 gives Weather_Rain_Mid, while HAIL at intensity 0 is skipped.
            foreach (var modifier in environmentService.EnvironmentConfig.ModifiersApplied)
            {
                if (environmentSwitchs[modifier.ModifierType][(int)environmentService.EnvironmentConfig.CurrentIntensity] == AudioConstants.Switch.None_) continue;
                result = environmentSwitchs[modifier.ModifierType][(int)environmentService.EnvironmentConfig.CurrentIntensity];
            }

            return result;
        }

        private void SetForestAmbient(TDaytime dayTime)
        {
            if (!isForestScene) return;

            var isNight = dayTime == TDaytime.NIGHT;

            SetSwitch(isNight ? AudioConstants.Switch.Forest_Night : AudioConstants.Switch.Forest_Day, gameObject);

            // Restarts the loop only when day and night flip or no loop is playing, so repeated
            // configurations with the same daytime don't retrigger it; wasNight starts false.
            if (wasNight != isNight || forestOn == null) PlayForestEvent();

            wasNight = isNight;
        }

        private void PlayForestEvent()
        {
            if (ObjectUtil.IsNotNull(forestOn))
            {
                StopEvent(forestOn, true);
                forestOn = null;
            }
            forestOn = PlayEvent(AudioConstants.Event.Forest_On, gameObject);
        }

        private void InitEnvironmentSwitchs()
        {
            environmentSwitchs = new Dictionary<TModifiers, List<AudioGroupID>>();
            // This one list instance is shared by every modifier without weather audio, so
            // changing an entry would change all of them.
            var defaultList = new List<AudioGroupID> { AudioConstants.Switch.None_, AudioConstants.Switch.None_, AudioConstants.Switch.None_, AudioConstants.Switch.None_};
            environmentSwitchs.Add(TModifiers.SUNNY, defaultList);
            environmentSwitchs.Add(TModifiers.CLOUDY, defaultList);
            environmentSwitchs.Add(TModifiers.RAINY, new List<AudioGroupID> { AudioConstants.Switch.None_, AudioConstants.Switch.Weather_Rain_Low, AudioConstants.Switch.Weather_Rain_Mid, AudioConstants.Switch.Weather_Rain_High});
            environmentSwitchs.Add(TModifiers.ICY, defaultList);
            environmentSwitchs.Add(TModifiers.HAIL, new List<AudioGroupID> { AudioConstants.Switch.None_, AudioConstants.Switch.Weather_Hail_Low, AudioConstants.Switch.Weather_Hail_Mid, AudioConstants.Switch.Weather_Hail_High});
            environmentSwitchs.Add(TModifiers.FOG, defaultList);
            environmentSwitchs.Add(TModifiers.WIND, defaultList);
            environmentSwitchs.Add(TModifiers.AQUAPLANING, defaultList);
            environmentSwitchs.Add(TModifiers.OIL, defaultList);
            environmentSwitchs.Add(TModifiers.DEGRADED_ASPHALT, defaultList);
            environmentSwitchs.Add(TModifiers.ICY_ADHERENCE, defaultList);
            environmentSwitchs.Add(TModifiers.SNOW, new List<AudioGroupID> { AudioConstants.Switch.None_, AudioConstants.Switch.Weather_Snow_Low, AudioConstants.Switch.Weather_Snow_Mid, AudioConstants.Switch.Weather_Snow_High });
            environmentSwitchs.Add(TModifiers.NONE, defaultList);
            environmentSwitchs.Add(TModifiers.DAYTIME, defaultList);
        }
    }
}
