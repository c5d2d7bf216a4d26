using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.SceneryService;
using Zenject;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;

// The project's environment service (scene service, prefab bound by EnvironmentInstaller): holds the weather, its
// intensity, the time of day, the wind and the road/weather modifiers of the exercise; switches the modifier managers;
// carries weather and daytime to every environment bridge (Enviro sky, shadows, post-processing, scene lights) once
// they are ready; and raises an event for each change. Its start values are the exercise parameters WEATHER_TYPE,
// WEATHER_INTENSITY, DAYTIME, WIND_INTENSITY and WIND_DIRECTION.
namespace TellaDor.Services.EnvironmentService
{
    public class EnvironmentService : MonoService, IEnvironmentService, IEnvironmentConfiguration
    {
        private const string logTag = "EnvironmentService";

        private List<IEnvironmentBridgeManager> _bridges = new List<IEnvironmentBridgeManager>();
        private List<IModifiersManager> _managers = new List<IModifiersManager>();
        private ISceneryService _sceneryService;
        private IContextService _contextService;
        private bool _ready;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public event Action<IEnvironmentConfiguration> OnEnvConfiguration;
        public event Action<TWeather> OnWeather;
        public event Action<TIntensity> OnIntensity;
        public event Action<TDaytime> OnDaytime;
        public event Action<TModifier, bool> OnEnvModifier;
        public event Action<TIntensity, TDirection> OnWindConfiguration;
        public event Action<IModifierEnvironment> OnModifierEnabled;
        public event Action<IModifierEnvironment> OnModifierDisabled;

        public TWeather CurrentWeather { get; private set; }
        public TIntensity CurrentIntensity { get; private set; }
        public TDaytime CurrentDaytime { get; private set; } = TDaytime.DAY;
        public TIntensity CurrentIntensityWind { get; private set; }
        public TDirection CurrentWindDirection { get; private set; }
        public List<TModifier> CurrentModifierEvents { get; } = new List<TModifier>();

        public List<IModifierEnvironment> ModifiersApplied
        {
            get { return _managers.Where(m => m.IsEnabled && m.Modifier != null).Select(m => m.Modifier).ToList(); }
        }

        public IEnvironmentConfiguration EnvironmentConfig { get { return this; } }

        [Inject]
        public void Construct(ISceneryService sceneryService, IContextService contextService,
            [InjectOptional] List<IEnvironmentBridgeManager> bridges, [InjectOptional] List<IModifiersManager> managers)
        {
            _sceneryService = sceneryService;
            _contextService = contextService;
            if (bridges != null) _bridges = bridges;
            if (managers != null) _managers = managers;
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            try
            {
                EnvironmentSetting setting = _sceneryService.GetScenerySetting<EnvironmentSetting>();
                foreach (IModifiersManager manager in _managers)
                    manager.Setup(setting);

                ReadExerciseParameters();

                foreach (IEnvironmentBridgeManager bridge in _bridges)
                {
                    bridge.TransformParent = transform;
                    if (!bridge.IsBridgeReady)
                        bridge.OnBridgeReady += HandleBridgeReady;
                }
            }
            catch (Exception e)
            {
                logger.LogError(logTag, e.ToString());
                OnServiceFailed?.Invoke(this, ErrorCodes.GROUP_ENVIRONMENT, ErrorCodes.CODE_ENVIRONMENT_INITIALIZE, e.Message);
                return;
            }

            TryFinishInitialization();
        }

        private void ReadExerciseParameters()
        {
            Dictionary<string, string> parameters = _contextService != null ? _contextService.OriginalExerciseParameteres : null;
            CurrentWeather = Parse(parameters, "WEATHER_TYPE", TWeather.SUNNY);
            CurrentIntensity = Parse(parameters, "WEATHER_INTENSITY", TIntensity.NONE);
            if (!EnvironmentConditions.IntensityDefault[CurrentWeather].Contains(CurrentIntensity))
                CurrentIntensity = EnvironmentConditions.IntensityDefault[CurrentWeather][0];
            CurrentDaytime = Parse(parameters, "DAYTIME", TDaytime.DAY);
            CurrentIntensityWind = Parse(parameters, "WIND_INTENSITY", TIntensity.NONE);
            CurrentWindDirection = Parse(parameters, "WIND_DIRECTION", TDirection.NORTH);

            EnableWeatherManager(CurrentWeather, CurrentIntensity);
            Manager(TModifiers.DAYTIME)?.Enable(TIntensity.NONE);
            if (CurrentIntensityWind != TIntensity.NONE)
                Manager(TModifiers.WIND)?.Enable(CurrentIntensityWind);
        }

        private static T Parse<T>(Dictionary<string, string> parameters, string key, T fallback) where T : struct
        {
            string value;
            T parsed;
            if (parameters != null && parameters.TryGetValue(key, out value) && Enum.TryParse(value, true, out parsed))
                return parsed;
            return fallback;
        }

        private void HandleBridgeReady(IEnvironmentBridgeManager bridge)
        {
            bridge.OnBridgeReady -= HandleBridgeReady;
            if (_ready)
                ApplyTo(bridge);
            else
                TryFinishInitialization();
        }

        private void TryFinishInitialization()
        {
            if (_ready || _bridges.Any(b => !b.IsBridgeReady))
                return;

            _ready = true;
            foreach (IEnvironmentBridgeManager bridge in _bridges)
                ApplyTo(bridge);

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
            OnEnvConfiguration?.Invoke(this);
        }

        private void ApplyTo(IEnvironmentBridgeManager bridge)
        {
            bridge.Apply(CurrentDaytime);
            bridge.Apply(CurrentWeather, CurrentIntensity);
        }

        public void SetModifier(TWeather weather)
        {
            if (weather == CurrentWeather)
                return;

            DisableManager(Manager(WeatherModifier(CurrentWeather)));
            CurrentWeather = weather;
            if (!EnvironmentConditions.IntensityDefault[weather].Contains(CurrentIntensity))
                CurrentIntensity = EnvironmentConditions.IntensityDefault[weather][0];
            EnableWeatherManager(CurrentWeather, CurrentIntensity);

            ApplyWeather();
            OnWeather?.Invoke(weather);
            OnEnvConfiguration?.Invoke(this);
        }

        public void SetIntensity(TIntensity intensity)
        {
            if (intensity == CurrentIntensity)
                return;

            CurrentIntensity = intensity;
            EnableWeatherManager(CurrentWeather, CurrentIntensity);

            ApplyWeather();
            OnIntensity?.Invoke(intensity);
            OnEnvConfiguration?.Invoke(this);
        }

        public void SetModifier(TDaytime daytime)
        {
            if (daytime == CurrentDaytime)
                return;

            CurrentDaytime = daytime;
            if (_ready)
            {
                foreach (IEnvironmentBridgeManager bridge in _bridges)
                    bridge.Apply(daytime);
            }
            OnDaytime?.Invoke(daytime);
            OnEnvConfiguration?.Invoke(this);
        }

        public void SetModifier(TModifier modifier)
        {
            bool enable = !CurrentModifierEvents.Contains(modifier);
            IModifiersManager manager = Manager(RoadModifier(modifier));

            if (enable)
            {
                CurrentModifierEvents.Add(modifier);
                EnableManager(manager, TIntensity.NONE);
            }
            else
            {
                CurrentModifierEvents.Remove(modifier);
                DisableManager(manager);
            }

            OnEnvModifier?.Invoke(modifier, enable);
            OnEnvConfiguration?.Invoke(this);
        }

        public void SetWindDirection(TDirection direction)
        {
            CurrentWindDirection = direction;
            OnWindConfiguration?.Invoke(CurrentIntensityWind, CurrentWindDirection);
        }

        public void SetWindIntensity(TIntensity intensity)
        {
            CurrentIntensityWind = intensity;
            IModifiersManager wind = Manager(TModifiers.WIND);
            if (intensity == TIntensity.NONE)
                DisableManager(wind);
            else
                EnableManager(wind, intensity);
            OnWindConfiguration?.Invoke(CurrentIntensityWind, CurrentWindDirection);
        }

        public bool IsLowVisibility()
        {
            if (CurrentModifierEvents.Contains(TModifier.FOG))
                return true;
            bool precipitation = CurrentWeather == TWeather.RAINY || CurrentWeather == TWeather.SNOW || CurrentWeather == TWeather.HAIL;
            return precipitation && CurrentIntensity == TIntensity.HIGH;
        }

        public void FinalizeInScene()
        {
            foreach (IEnvironmentBridgeManager bridge in _bridges)
            {
                bridge.OnBridgeReady -= HandleBridgeReady;
                bridge.Dispose();
            }
            IsServiceReady = false;
            _ready = false;
        }

        public void OnExerciseEndInScene()
        {
        }

        private void ApplyWeather()
        {
            if (!_ready)
                return;
            foreach (IEnvironmentBridgeManager bridge in _bridges)
                bridge.Apply(CurrentWeather, CurrentIntensity);
        }

        private void EnableWeatherManager(TWeather weather, TIntensity intensity)
        {
            EnableManager(Manager(WeatherModifier(weather)), intensity);
        }

        private void EnableManager(IModifiersManager manager, TIntensity intensity)
        {
            if (manager == null)
                return;
            bool wasEnabled = manager.IsEnabled;
            manager.Enable(intensity);
            if (!wasEnabled && manager.Modifier != null)
                OnModifierEnabled?.Invoke(manager.Modifier);
        }

        private void DisableManager(IModifiersManager manager)
        {
            if (manager == null || !manager.IsEnabled)
                return;
            manager.Disable();
            if (manager.Modifier != null)
                OnModifierDisabled?.Invoke(manager.Modifier);
        }

        private IModifiersManager Manager(TModifiers type)
        {
            return _managers.FirstOrDefault(m => m.ModifierType == type);
        }

        private static TModifiers WeatherModifier(TWeather weather)
        {
            switch (weather)
            {
                case TWeather.CLOUDY: return TModifiers.CLOUDY;
                case TWeather.RAINY: return TModifiers.RAINY;
                case TWeather.SNOW: return TModifiers.SNOW;
                case TWeather.HAIL: return TModifiers.HAIL;
                case TWeather.ICY: return TModifiers.ICY;
                default: return TModifiers.SUNNY;
            }
        }

        private static TModifiers RoadModifier(TModifier modifier)
        {
            switch (modifier)
            {
                case TModifier.FOG: return TModifiers.FOG;
                case TModifier.OIL: return TModifiers.OIL;
                case TModifier.AQUAPLANING: return TModifiers.AQUAPLANING;
                case TModifier.DEGRADEDASPHALT: return TModifiers.DEGRADED_ASPHALT;
                default: return TModifiers.ICY_ADHERENCE;
            }
        }
    }
}
