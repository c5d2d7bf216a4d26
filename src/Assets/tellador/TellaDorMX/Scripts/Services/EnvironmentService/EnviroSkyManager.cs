/*
 * Connects the EnviroSky asset to the environment service. The constructor starts a coroutine that
 * waits until the sky's weather prefabs exist, then reparents the sky objects, registers colliders
 * where weather particles are suppressed, reports the bridge ready, and starts a loop that keeps
 * the weather VFX ahead of the main vehicle. Daytime and weather/intensity requests go through
 * scenery settings, captured when the scenery service is ready, to a time-of-day hour and to a
 * preset for the modifier and ceiling managers. Ceiling changes from camera perception are
 * forwarded to the ceiling manager, and Dispose unhooks every subscription.
 */
using Assets.tellador.CommonTools.Utils;
using Perception;
using TellaDor.Services.SceneryService;
using TellaDor.SimulatorModes;
using System.Collections.Generic;
using System.Linq;
using EdyCommonTools;
using VehicleDynamics;
using Zenject;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public class EnviroSkyManager : EnvironmentBridgeManager
    {
        ICoroutineService _coroutineService;
        IVehicleService _vehicleService;
        IAWSCameraService _cameraService;
        ISimulatorModes _simulatorModes;
        ICameraPerceptionController _cameraPerceptionController;
        EnviroSkyModifierManager _enviroSkyModifierManager;
		EnviroSkyCeilingManager _enviroSkyCeilingManager;
        EnviroSkySetting _enviroSkySetting;
        DaytimeModifier _modifierEnvironment;
        const string NoParticleZoneTag = "NO_WEATHER_PARTICLE_ZONE";
        /// <summary>
        /// Count of colliders written by the previous AddNoWeatherParticles call, used as the start
        /// index for the next one.
        /// </summary>
        int _colliderSize;
        /// <summary>
        /// The "VFX" child of the effects holder, cached by SetParent and moved by
        /// UpdatePositionWithSpeed.
        /// </summary>
        static Transform _transform;
        /// <summary>
        /// Start lifetime of the current preset's first particle system, in seconds; it scales how
        /// far ahead of the vehicle the VFX is placed.
        /// </summary>
        float _particleLifetime;

        [Inject]
        public EnviroSkyManager(ICoroutineService coroutineService,
            ISceneryService sceneryService,
            EnviroSky enviroSky, IVehicleService vehicleService, ISimulatorModes simulatorModes, IAWSCameraService cameraService) : base(sceneryService)
        {
            _coroutineService = coroutineService;
            _sceneryService = sceneryService;
            _vehicleService = vehicleService;
            _simulatorModes = simulatorModes;
            _cameraService = cameraService;
            _enviroSkyModifierManager = new EnviroSkyModifierManager();
            _enviroSkyCeilingManager = new EnviroSkyCeilingManager();
            // The readiness coroutine is started before the service handlers are hooked up, so its
            // per-frame wait can overlap with the scenery and camera setup.
            if (ObjectUtil.IsNotNull(_coroutineService))
                _coroutineService.StartCoroutine(this, EnviroSkyReady(enviroSky));
            
			// If a service is already ready its handler runs at once; otherwise it waits for the
			// event, so Apply(daytime) must not run before the daytime modifier is captured.
			if (_sceneryService.IsServiceReady)
				OnSceneryServiceReady(null);
			else
				_sceneryService.OnServiceReady += OnSceneryServiceReady;

			if (_cameraService.IsServiceReady)
				OnCameraServiceReady(null);
			else
				_cameraService.OnServiceReady += OnCameraServiceReady;
        }

		public override void Dispose()
		{
			_sceneryService.OnServiceReady -= OnSceneryServiceReady;
			_cameraService.OnServiceReady -= OnCameraServiceReady;
			
			// The ceiling handler is attached only when OnCameraServiceReady found a perception
			// controller, so it is detached only in that case.
			if (_cameraPerceptionController == null)
				return;
			
			_cameraPerceptionController.OnCeilingChanged -= _enviroSkyCeilingManager.OnCeilingChanged;
		}

		private void OnCameraServiceReady(IService service)
		{
			// With no perception controller the ceiling manager never receives ceiling changes.
			if (_cameraService.MainLogicCamera.PerceptionController == null)
				return;
			_cameraPerceptionController = _cameraService.MainLogicCamera.PerceptionController;
			_cameraPerceptionController.OnCeilingChanged += _enviroSkyCeilingManager.OnCeilingChanged;
		}

		protected override void OnSceneryServiceReady(IService service)
        {
            _enviroSkySetting = _sceneryService.GetScenerySetting<EnviroSkySetting>();
            var environmentSkySetting = _sceneryService.GetScenerySetting<EnvironmentSetting>();
            environmentSkySetting.GetModifier(EnvironmentParams.TModifiers.DAYTIME, out var daytimeModifier);
            _modifierEnvironment = (DaytimeModifier) daytimeModifier;
        }

        IEnumerator<float> EnviroSkyReady(EnviroSky enviroSky)
        {
            // AddNoWeatherParticles iterates the weather prefabs, so setup waits one frame at a
            // time until they have been populated.
            while (enviroSky.Weather.WeatherPrefabs.Count == 0)
            {
                yield return CoroutineUtils.WaitForTheNextFrame();
            }

            // The order matters: SetParent caches the VFX transform that the position loop started
            // last depends on.
            SetParent(TransformParent);
            SetNoWeatherParticles();
            SetVehicleColliders();
            SendBridgeReady();
            _coroutineService.StartCoroutine(this, UpdatePositionWithSpeed());
        }

        private static void SetParent(Transform transform)
        {
            EnviroSky.instance.EffectsHolder.transform.SetParent(transform);
            EnviroSky.instance.directVolumeLight.gameObject.transform.SetParent(transform);
            EnviroSky.instance.gameObject.transform.SetParent(transform);
            // Only this child is repositioned each tick; the other reparented objects stay where
            // they are.
            _transform = EnviroSky.instance.EffectsHolder.transform.FindChildByName("VFX");
        }

        public void Apply(EnvironmentParams.TDaytime daytime, EnvironmentParams.TWeather weather, 
            EnvironmentParams.TIntensity intensity)
        {
            Apply(daytime);
            Apply(weather, intensity);
        }

        public override void Apply(EnvironmentParams.TDaytime daytime)
        {
            // Maps the daytime enum to an hour through the scenery's daytime modifier; there is no
            // readiness check here, unlike the weather overload.
            var hour = _modifierEnvironment.Dictionary[daytime].DaytimeHour;
            EnviroSky.instance.SetInternalTimeOfDay(hour);
        }

        public override void Apply(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity)
        {
            if (!IsBridgeReady)
            {
                Debug.LogWarning("El enviroSky aun no se ha inicializado. ");
                return;
            }
            
            var weatherKey = new WeatherIntensityKey(weather, intensity);
			// A hit sets the ceiling state, applies the preset, and refreshes the particle
			// lifetime, in that order; a miss changes nothing and logs an error.
			if (_enviroSkySetting.Setting.TryGetValue(weatherKey, out var preset))
            {
				_enviroSkyCeilingManager.CheckCeiling(preset.WeatherPreset);
                _enviroSkyModifierManager.Apply(preset);
                GetParticles(preset);
            }
            else
                Debug.LogError($"No se ha encontrado definido el preset de enviroSky para la siguiente configuración {weather} {intensity}");
        }

        void SetNoWeatherParticles()
        {
            var noParticleZones = GameObject.FindGameObjectsWithTag(NoParticleZoneTag)
                .Select(gameObject => gameObject.GetComponent<Collider>()).ToArray();
            AddNoWeatherParticles(noParticleZones);
        }

        void SetVehicleColliders()
        {
            // In replay mode the vehicle's colliders are never registered, so particles are
            // suppressed only in tagged zones.
            if(_simulatorModes.IsReplayMode())
                return;
            // Solid colliders of the main vehicle, except those whose name contains "Wiper".
            var listColliders = _vehicleService.MainVehicle.Dynamics.VehicleBase.cachedTransform.GetSolidColliders()
                .Where(collider => !collider.name.Contains("Wiper")).ToArray();
            AddNoWeatherParticles(listColliders);
        }

        /// <summary>
        /// Writes the colliders into the trigger module of every effect system of every weather
        /// prefab, starting at index _colliderSize. For example, 3 zone colliders fill slots 0 to
        /// 2, then _colliderSize becomes 3 and 5 vehicle colliders fill slots 3 to 7.
        /// </summary>
        void AddNoWeatherParticles(Collider[] colliders)
        {
            foreach (var weatherPreset in EnviroSky.instance.Weather.WeatherPrefabs)
            {
                foreach (var particleSystem in weatherPreset.effectSystems)
                {
                    var trigger = particleSystem.trigger;
                    for (int i = 0; i < colliders.Length; i++)
                    {
                        trigger.SetCollider(i + _colliderSize, colliders[i]);
                        trigger.enabled = true;
                    }
                }
            }

            _colliderSize = colliders.Length;
        }

        void GetParticles(EnviroSkyModifier preset)
        {
            var typePresets = preset.WeatherPreset.effectSystems;
            // If the preset has no effect systems or the first has no prefab, the previous
            // lifetime is kept.
            if (typePresets.Any() && ObjectUtil.IsNotNull(typePresets[0].prefab))
                _particleLifetime = typePresets[0].prefab.GetComponentInChildren<ParticleSystem>().main.startLifetime.constant;
        }

        private IEnumerator<float> UpdatePositionWithSpeed()
        {
            while (true)
            {
                // Distance ahead equals speed times particle lifetime. For example, 20 m/s with a
                // 2 s lifetime puts the VFX 40 units along the vehicle's forward vector, so
                // particles spawned there are still alive when the vehicle arrives.
                var zPos = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInMeterPerSecond() * _particleLifetime;
                _transform.localPosition = Vector3.zero + zPos * _vehicleService.MainVehicle.Dynamics.VehicleTransform.Forward;
                // Repositions every 0.05 seconds rather than every frame, and the loop runs for
                // the lifetime of the coroutine.
                yield return CoroutineUtils.WaitForSeconds(0.05f);
            }
            
            // ReSharper disable once IteratorNeverReturns
        }
    }
}
