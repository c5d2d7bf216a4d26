using System;
using System.Collections.Generic;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;

// The project's environment service contracts: weather, time of day, intensity, wind and road/weather modifiers,
// the current configuration, and the events raised when any of them changes.
namespace TellaDor.Services.EnvironmentService
{
    public interface IModifierEnvironment
    {
        TModifiers ModifierType { get; }
        string ConfigurationId { get; }
    }

    public interface IEnvironmentConfiguration
    {
        TWeather CurrentWeather { get; }
        TIntensity CurrentIntensity { get; }
        TDaytime CurrentDaytime { get; }
        TIntensity CurrentIntensityWind { get; }
        List<TModifier> CurrentModifierEvents { get; }
        List<IModifierEnvironment> ModifiersApplied { get; }
    }

    public interface IEnvironmentService : ISceneService
    {
        event Action<IEnvironmentConfiguration> OnEnvConfiguration;
        event Action<TWeather> OnWeather;
        event Action<TIntensity> OnIntensity;
        event Action<TDaytime> OnDaytime;
        event Action<TModifier, bool> OnEnvModifier;
        event Action<TIntensity, TDirection> OnWindConfiguration;
        event Action<IModifierEnvironment> OnModifierEnabled;
        event Action<IModifierEnvironment> OnModifierDisabled;

        IEnvironmentConfiguration EnvironmentConfig { get; }

        void SetModifier(TWeather weather);
        void SetModifier(TDaytime daytime);
        void SetModifier(TModifier modifier);
        void SetIntensity(TIntensity intensity);
        void SetWindDirection(TDirection direction);
        void SetWindIntensity(TIntensity intensity);
        bool IsLowVisibility();
    }
}
