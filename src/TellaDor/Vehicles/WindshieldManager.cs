/*
 * Chooses and drives the glass-rendering helper for a vehicle's windshield. Init scans the vehicle
 * mesh's shader names through the static GetGlassMaterial, then builds either a CustomGlassHelper
 * or a JALTALORGlassHelper. Weather, intensity and ceiling changes from the injected services are
 * all forwarded to that helper as OnWeather calls. The shader result is cached in static fields,
 * so the first mesh that matches decides the helper type for every instance. Dispose unsubscribes
 * from the environment service, disables the helper and releases the child camera's render
 * texture.
 */
using System;
using System.Text.RegularExpressions;
using Perception;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.SceneryService;
using UnityEngine;
using UnityEngine.Assertions;
using VehicleDynamics;
using Zenject;
using EnvironmentSetting = TellaDor.Services.EnvironmentService.EnvironmentSetting;
using TWeather = TellaDor.Services.EnvironmentService.EnvironmentParams.TWeather;

namespace TellaDor.Vehicles
{
    public class WindshieldManager : MonoBehaviour, IWindshield
    {
       #region Injection
        private ISceneryService _sceneryService;
        private IEnvironmentService _environmentService;
        private IVehicleService _vehicleService;

        /// <summary>
        /// Each service is either handled at once if it is already ready, or its handler is
        /// attached to run when it becomes ready, so injection order does not matter.
        /// </summary>
        [Inject]
        void Inject(ISceneryService sceneryService, IEnvironmentService environmentService, IVehicleService vehicleService)
        {
            _sceneryService = sceneryService;
            _environmentService = environmentService;
            _vehicleService = vehicleService;
            if (_sceneryService.IsServiceReady)
                OnSceneryServiceReady(null);
            else
                _sceneryService.OnServiceReady += OnSceneryServiceReady;
            if (_environmentService.IsServiceReady)
                OnEnvironmentServiceReady(null);
            else
                _environmentService.OnServiceReady += OnEnvironmentServiceReady;

            if (_vehicleService.IsServiceReady)
                OnVehicleServiceReady(null);
            else
                _vehicleService.OnServiceReady += OnVehicleServiceReady;
        }

        private void OnVehicleServiceReady(IService service)
        {
            if (_vehicleService.MainVehicle.PerceptionController == null)
                return;
            _vehiclePerceptionController = _vehicleService.MainVehicle.PerceptionController;
            _vehiclePerceptionController.OnCeilingChanged += OnCeilingChanged;
        }

        /// <summary>
        /// A true value turns off rain fall on the glass. Weather is then re-sent so the helper
        /// redraws with the new flag.
        /// </summary>
        private void OnCeilingChanged(bool b)
        {
            _glassHelper.RainFallAllowed = !b;
            OnWeather(_environmentService.EnvironmentConfig.CurrentWeather);
        }

        protected void OnSceneryServiceReady(IService service)
        {
            _sceneryService.OnServiceReady -= OnSceneryServiceReady;
            _setting = _sceneryService.GetScenerySetting<EnvironmentSetting>();
        }

        /// <summary>
        /// Pushes the current weather at once, but if Init has not run yet the helper is null and
        /// the call does nothing; Init re-sends it later.
        /// </summary>
        void OnEnvironmentServiceReady(IService service)
        {
            _environmentService.OnWeather += OnWeather;
            _environmentService.OnIntensity += OnIntensity;
            OnWeather(_environmentService.EnvironmentConfig.CurrentWeather);
        }

        #endregion

        /// <summary>
        /// Set only by GetGlassMaterial: true when a material matched the Glass pattern and false
        /// when it matched SMKGlass. It stays false if nothing has matched yet.
        /// </summary>
        public static bool EnabledAmplify{ get; private set; }
        /// <summary>
        /// Once true, further scans are skipped for the whole process. While no match has been
        /// found, each call scans again.
        /// </summary>
        private static bool _materialInitialized;
        private bool _initialized;
        const string RegularExpression = "CustomShaders/Vehicles/SMKGlass";
        const string RegularExpressionAmp = "CustomShaders/Vehicles/Glass";
        private SkinnedMeshRenderer _vehicleSkinnedMesh;
        private GlassHelper _glassHelper;
        private Perception.IVehiclePerceptionController _vehiclePerceptionController;
        private EnvironmentSetting _setting;
        public GlassHelper GlassHelper => _glassHelper;

        public void Init(GameObject model)
        {
            if(_initialized)
                return;
            _vehicleSkinnedMesh = model.GetComponent<VehicleMeshDescriptor>().mainSkinnedMesh;
            GetGlassMaterial(_vehicleSkinnedMesh);
            Assert.IsNotNull(_vehicleSkinnedMesh);
            // The helper receives whatever _setting holds now, and that field is only filled once
            // the scenery service reports ready.
            if (EnabledAmplify)
                _glassHelper = new CustomGlassHelper(_environmentService, gameObject, _vehicleSkinnedMesh ,_setting);
            else
                _glassHelper = new JALTALORGlassHelper(_environmentService, gameObject, _vehicleSkinnedMesh, _setting);
            _initialized = true;
            // Covers the case where the environment service became ready before Init, so its first
            // weather push found no helper.
            if (_environmentService.IsServiceReady)
                OnWeather(_environmentService.EnvironmentConfig.CurrentWeather);
        }

        void OnWeather(TWeather weather)
        {
            _glassHelper?.OnWeather(weather);
        }

        void OnIntensity(EnvironmentParams.TIntensity value)
        {
            GlassHelper.OnWeather(_environmentService.EnvironmentConfig.CurrentWeather);
        }

        /// <summary>
        /// Must run after Init, since it calls into the helper it created.
        /// </summary>
        public void Dispose()
        {
            _environmentService.OnWeather -= OnWeather;
            _environmentService.OnIntensity -= OnIntensity;
            GlassHelper.DisabledOnWeather();
            // Only the first camera found among the children is handled; its target texture is
            // released and detached.
            var camera = GetComponentInChildren<Camera>();
            if(camera != null && camera.targetTexture != null)
            {
                camera.targetTexture.Release();
                camera.targetTexture = null;
            }
            _glassHelper = null;
        }

        public void SetInteriorGlassState(GLASS_STATE glassState)
        {
            GlassHelper.SetInteriorGlassState(glassState);
        }

        /// <summary>
        /// Returns whether either shader pattern has been matched so far; Init ignores the result
        /// and relies on EnabledAmplify.
        /// </summary>
        public static bool GetGlassMaterial(SkinnedMeshRenderer meshRenderer)
        {
            if (_materialInitialized) return _materialInitialized ;
            
            try
            {
                var r = new Regex(RegularExpression,
                    RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
                var r2 = new Regex(RegularExpressionAmp,
                    RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);

                
                // Materials are checked in order and the first match ends the scan. Within one
                // material, SMKGlass is tested before Glass.
                foreach (var material in meshRenderer.sharedMaterials)
                {
                    if (ObjectUtil.IsNull(material))
                    {
                        Debug.LogError("Hay materiales nulos en " + meshRenderer.name);
                        continue;
                    }
                
                    // Matching is unanchored and case-insensitive, so
                    // "customshaders/vehicles/glass_tinted" would hit the second pattern and set
                    // EnabledAmplify to true.
                    var m = r.Match(material.shader.name);
                    if (m.Success)
                    {
                        _materialInitialized = true;
                        EnabledAmplify = false;
                        return _materialInitialized;
                    }
                    

                    m = r2.Match(material.shader.name);
                    if (m.Success)
                    {
                        _materialInitialized = true;
                        EnabledAmplify = true;
                        return _materialInitialized;
                    }
                    
                }

                return _materialInitialized;
            }
            catch(Exception e)
            {
                // The exception is logged with the renderer as context and then rethrown to the
                // caller unchanged.
                Debug.LogException(e, meshRenderer);
                throw;
            }
        }

    }
}
