using System;
using System.Collections.Generic;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;

// The project's debug environment service (scenarios marked DebugEnvironment): keeps and reports the environment
// values the exercise and the instructor set, without any sky, shadow or weather rendering.
namespace TellaDor.Services.EnvironmentService
{
    public class DebugEnvironmentService : MonoService, IEnvironmentService, IEnvironmentConfiguration
    {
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
        public List<TModifier> CurrentModifierEvents { get; } = new List<TModifier>();
        public List<IModifierEnvironment> ModifiersApplied { get; } = new List<IModifierEnvironment>();
        private TDirection windDirection;

        public IEnvironmentConfiguration EnvironmentConfig { get { return this; } }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
            OnEnvConfiguration?.Invoke(this);
        }

        public void FinalizeInScene()
        {
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }

        public void SetModifier(TWeather weather)
        {
            CurrentWeather = weather;
            OnWeather?.Invoke(weather);
            OnEnvConfiguration?.Invoke(this);
        }

        public void SetModifier(TDaytime daytime)
        {
            CurrentDaytime = daytime;
            OnDaytime?.Invoke(daytime);
            OnEnvConfiguration?.Invoke(this);
        }

        public void SetModifier(TModifier modifier)
        {
            bool enable = !CurrentModifierEvents.Remove(modifier);
            if (enable)
                CurrentModifierEvents.Add(modifier);
            OnEnvModifier?.Invoke(modifier, enable);
            OnEnvConfiguration?.Invoke(this);
        }

        public void SetIntensity(TIntensity intensity)
        {
            CurrentIntensity = intensity;
            OnIntensity?.Invoke(intensity);
            OnEnvConfiguration?.Invoke(this);
        }

        public void SetWindDirection(TDirection direction)
        {
            windDirection = direction;
            OnWindConfiguration?.Invoke(CurrentIntensityWind, windDirection);
        }

        public void SetWindIntensity(TIntensity intensity)
        {
            CurrentIntensityWind = intensity;
            OnWindConfiguration?.Invoke(CurrentIntensityWind, windDirection);
        }

        public bool IsLowVisibility()
        {
            return CurrentModifierEvents.Contains(TModifier.FOG);
        }
    }
}
