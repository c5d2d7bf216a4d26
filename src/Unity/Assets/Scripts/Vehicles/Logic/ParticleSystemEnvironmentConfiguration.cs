// The project's ParticleSystemEnvironmentConfiguration: on a particle system (salt spreader, mining dust...), follows the
// environment: the system emits in every weather but those listed, and its simulation runs faster with the wind.
using System.Collections.Generic;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemEnvironmentConfiguration : MonoBehaviour
{
    public List<TWeather> noEmissionWeathers = new List<TWeather>();
    public float simulationSpeedPerWindLevel = 0.25f;

    private ParticleSystem particles;
    private float baseSimulationSpeed = -1f;

    public void OnEnvConfiguration(IEnvironmentConfiguration configuration)
    {
        if (configuration == null) return;
        if (particles == null) particles = GetComponent<ParticleSystem>();
        if (particles == null) return;

        var emission = particles.emission;
        emission.enabled = !noEmissionWeathers.Contains(configuration.CurrentWeather);

        var main = particles.main;
        if (baseSimulationSpeed < 0f) baseSimulationSpeed = main.simulationSpeed;
        main.simulationSpeed = baseSimulationSpeed * (1f + simulationSpeedPerWindLevel * (int)configuration.CurrentIntensityWind);
    }
}
