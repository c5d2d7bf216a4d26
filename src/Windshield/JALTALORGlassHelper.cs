/*
 * Specializes the shared glass helper for one vehicle. It names the broken-glass and
 * rain-refraction shader properties and writes weather values into the inherited property block
 * _block. Rain, hail and snow each copy the same two intensities from their settings, and
 * disabling weather zeroes both.
 */
using TellaDor.Services.EnvironmentService;
using TellaDor.Vehicles;
using UnityEngine;

public class JALTALORGlassHelper : GlassHelper
{
    public const string BROKEN_GLASS_SHADER_PROPERTY = "_BrokenGlass";
    public const string RAIN_REFRACTION_INTENSITY = "_RainRefractionIntensity";

    public override string BrokenGlassShaderProperty => BROKEN_GLASS_SHADER_PROPERTY;
    public override string RainRefractionIntensityShaderProperty => RAIN_REFRACTION_INTENSITY;

    public JALTALORGlassHelper(IEnvironmentService environmentService, GameObject windshieldGo, SkinnedMeshRenderer vehicleSkinnedMesh, EnvironmentSetting setting) : base(environmentService, windshieldGo, vehicleSkinnedMesh, setting)
    {
    }

    /// <summary>
    /// Reads the renderer's current block first, so setting the refraction texture keeps values
    /// already stored there. With no target texture it only logs a warning and leaves the block
    /// unchanged.
    /// </summary>
    protected override void SetRenderTexture(SkinnedMeshRenderer vehicleSkinnedMesh, Camera camera)
    {
        if (camera.targetTexture == null)
        {
            Debug.LogWarning(
                "WindshieldManager --> La lluvia no se está renderizando a textura. Es necesario settear la textura \"RainToTexture\" en la camara.targetTexture \"OnGlass\".");
        }
        else
        {
            vehicleSkinnedMesh.GetPropertyBlock(_block);
            _block.SetTexture("_RenderTextureRefraction", camera.targetTexture);
            vehicleSkinnedMesh.SetPropertyBlock(_block);
        }
    }

    /// <summary>
    /// These weather setters only write into _block; unlike SetRenderTexture, none of them pushes
    /// the block to the renderer itself.
    /// </summary>
    protected override void DisableWeatherProperties()
    {
        _block.SetFloat(RAIN_REFRACTION_INTENSITY, 0f);
        _block.SetFloat(StaticRainIntensityShaderProperty, 0f);
    }

    protected override void SetRainProperties(RainyModifier.Sets set)
    {
        _block.SetFloat(RAIN_REFRACTION_INTENSITY, set.RainRefractionIntensity);
        _block.SetFloat(StaticRainIntensityShaderProperty, set.StaticRainIntensity);
    }

    /// <summary>
    /// Hail feeds its own settings into the same two rain properties.
    /// </summary>
    protected override void SetHailProperties(HailModifier.Sets set)
    {
        _block.SetFloat(RAIN_REFRACTION_INTENSITY, set.RainRefractionIntensity);
        _block.SetFloat(StaticRainIntensityShaderProperty, set.StaticRainIntensity);
    }

    protected override void SetSnowProperties(SnowModifier.Sets set)
    {
        _block.SetFloat(RAIN_REFRACTION_INTENSITY, set.RainRefractionIntensity);
        _block.SetFloat(StaticRainIntensityShaderProperty, set.StaticRainIntensity);
    }
}
