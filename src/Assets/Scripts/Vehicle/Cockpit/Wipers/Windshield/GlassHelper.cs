/*
 * The base for windshield weather and damage visuals, all written through one
 * MaterialPropertyBlock on the vehicle's skinned mesh. The constructor finds the camera and
 * particle system under the windshield object and lets the subclass bind the camera's render
 * texture. OnWeather activates the windshield object for hail, rain or snow. For those weathers it
 * looks up the modifier's set for the current intensity, reconfigures the particle burst and
 * speed, and lets the subclass write shader values between GetPropertyBlock and SetPropertyBlock.
 * Any other weather, or any weather while RainFallAllowed is false, clears those values.
 * SetInteriorGlassState sets the broken and mud values in the same block.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services.EnvironmentService;
using TellaDor.Vehicles;
using UnityEngine;

public abstract class GlassHelper
{
    private const string MUD_GLASS_SHADER_PROPERTY = "_MudIntensity";
    private const string STATIC_RAIN_INTENSITY = "_StaticRainIntensity";

    public static string MudGlassShaderProperty => MUD_GLASS_SHADER_PROPERTY;
    public static string StaticRainIntensityShaderProperty => STATIC_RAIN_INTENSITY;
    public virtual string RainRefractionIntensityShaderProperty { get; }
    public virtual string RainDropShaderProperty { get; }
    public virtual string RainIORShaderProperty { get; }
    public virtual string StaticRainIORShaderProperty { get; }

    public ParticleSystem particleSystem;
    /// <summary>
    /// The weathers for which OnWeather keeps the windshield object active.
    /// </summary>
    private List<EnvironmentParams.TWeather> _modifiersActivate = new List<EnvironmentParams.TWeather>
    {
        EnvironmentParams.TWeather.HAIL,
        EnvironmentParams.TWeather.RAINY,
        EnvironmentParams.TWeather.SNOW
    };
    private SkinnedMeshRenderer _vehicleSkinnedMesh;
    private GameObject _windshieldGO;
    private IEnvironmentService _environmentService;
    protected MaterialPropertyBlock _block;
    private EnvironmentSetting _setting;
    /// <summary>
    /// When false, OnWeather treats every weather as CLOUDY, which clears the weather shader
    /// values.
    /// </summary>
    public bool RainFallAllowed { get; set; } = true;

    public abstract string BrokenGlassShaderProperty { get; }

    protected GlassHelper(IEnvironmentService environmentService, GameObject windshieldGo, SkinnedMeshRenderer vehicleSkinnedMesh, EnvironmentSetting setting)
    {
        _environmentService = environmentService;
        _vehicleSkinnedMesh = vehicleSkinnedMesh;
        _windshieldGO = windshieldGo;
        var camera = windshieldGo.GetComponentInChildren<Camera>();
        particleSystem = windshieldGo.GetComponentInChildren<ParticleSystem>();
        _block = new MaterialPropertyBlock();
        // Called before _setting is assigned, so an override must not rely on _setting.
        SetRenderTexture(vehicleSkinnedMesh, camera);
        _setting = setting;
        
    }
    protected abstract void SetRenderTexture(SkinnedMeshRenderer vehicleSkinnedMesh, Camera camera);

    /// <summary>
    /// Each state sets exactly one property. BROKEN and NORMAL toggle the broken value, while MUD
    /// and CLEAN toggle the mud value, so glass can be broken and muddy at the same time.
    /// </summary>
    public void SetInteriorGlassState(GLASS_STATE glassState)
    {
        _vehicleSkinnedMesh.GetPropertyBlock(_block);
        
        switch (glassState)
        {
            case GLASS_STATE.BROKEN:
                _block.SetFloat(BrokenGlassShaderProperty, 1);
                break;
            case GLASS_STATE.MUD:
                _block.SetFloat(MudGlassShaderProperty, 1);
                break;
            case GLASS_STATE.CLEAN:
                _block.SetFloat(MudGlassShaderProperty, 0);
                break;
            case GLASS_STATE.NORMAL:
                _block.SetFloat(BrokenGlassShaderProperty, 0);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(glassState), glassState, null);
        }

        _vehicleSkinnedMesh.SetPropertyBlock(_block);
    }

    public void OnWeather(EnvironmentParams.TWeather weather)
    {
        // Activation is based on the requested weather before the RainFallAllowed override. With
        // RAINY and rainfall disallowed, the object stays active but the weather values are
        // cleared.
        _windshieldGO.SetActive(_modifiersActivate.Contains(weather));
        if (!RainFallAllowed) weather = EnvironmentParams.TWeather.CLOUDY;
        switch (weather)
        {
            case EnvironmentParams.TWeather.RAINY:
                ApplyRainPreset();
                break;
            case EnvironmentParams.TWeather.HAIL:
                ApplyHailPreset();
                break;
            case EnvironmentParams.TWeather.SNOW:
                ApplySnowPreset();
                break;
            default:
                DisabledOnWeather();
                break;
        }
    }

    public void DisabledOnWeather()
    {
        // Returns early when the mesh or the block is missing.
        if (ObjectUtil.IsNull(_vehicleSkinnedMesh) || ObjectUtil.IsNull(_block)) return;
        _vehicleSkinnedMesh.GetPropertyBlock(_block);
        
        DisableWeatherProperties();

        _vehicleSkinnedMesh.SetPropertyBlock(_block);
    }
    
    /// <summary>
    /// Clears the weather values on the mesh before releasing the block.
    /// </summary>
    public void Dispose()
    {
        DisabledOnWeather();
        _block.Clear();
        _block = null;
    }

    protected abstract void DisableWeatherProperties();

    private void ApplyRainPreset()
    {
        // The out value is cast to the RAINY modifier type, so that entry in the setting must be a
        // RainyModifier.
        _setting.GetModifier(EnvironmentParams.TModifiers.RAINY, out IModifierEnvironment rainyModifier);
        RainyModifier rainModifier = (RainyModifier) rainyModifier;
        // The intensity enum's integer value indexes SetsModifier, so the sets must follow the
        // enum order. For example, an intensity whose value is 2 selects the third set.
        RainyModifier.Sets set = rainModifier.SetsModifier[(int)_environmentService.EnvironmentConfig.CurrentIntensity];
        ConfigurateParticleSystem(set.BurstParticles, set.StartSpeedParticles);
        _vehicleSkinnedMesh.GetPropertyBlock(_block);
        SetRainProperties(set);
        _vehicleSkinnedMesh.SetPropertyBlock(_block);
        
    }

    protected abstract void SetRainProperties(RainyModifier.Sets set);

    private void ApplyHailPreset()
    {
        _setting.GetModifier(EnvironmentParams.TModifiers.HAIL, out IModifierEnvironment hailModifier);
        HailModifier hailyModifier = (HailModifier) hailModifier;
        HailModifier.Sets set = hailyModifier.SetsModifier[(int)_environmentService.EnvironmentConfig.CurrentIntensity];
        ConfigurateParticleSystem(set.BurstParticles, set.StartSpeedParticles);
        _vehicleSkinnedMesh.GetPropertyBlock(_block);
        SetHailProperties(set);
        _vehicleSkinnedMesh.SetPropertyBlock(_block);
    }

    protected abstract void SetHailProperties(HailModifier.Sets set);

    private void ApplySnowPreset()
    {
        _setting.GetModifier(EnvironmentParams.TModifiers.SNOW, out IModifierEnvironment snowModifier);
        SnowModifier snoweModifier = (SnowModifier) snowModifier;
        SnowModifier.Sets set = snoweModifier.SetsModifier[(int)_environmentService.EnvironmentConfig.CurrentIntensity];
        ConfigurateParticleSystem(set.BurstParticles, set.StartSpeedParticles);
        _vehicleSkinnedMesh.GetPropertyBlock(_block);
        SetSnowProperties(set);
        _vehicleSkinnedMesh.SetPropertyBlock(_block);
    }

    protected abstract void SetSnowProperties(SnowModifier.Sets set);

    private void ConfigurateParticleSystem(Vector2 burstVector2, float speed)
    {
        // A single burst at 0.5 seconds. The vector's x and y give the minimum and maximum count,
        // truncated to short; for example, (10.7, 20.2) emits between 10 and 20 particles.
        var burst = new ParticleSystem.Burst(0.5f, (short)burstVector2.x, (short)burstVector2.y);
        // Replaces every existing burst on the emission module.
        particleSystem.emission.SetBursts(new ParticleSystem.Burst[] {burst});
        particleSystem.startSpeed = speed;
    }
}
