/*
 * A concrete GlassHelper that supplies the windshield shader's property names and writes weather
 * values into the shared property block. Rain, hail and snow all drive the same two properties,
 * static rain intensity and drop intensity, and differ only in which field supplies the drop
 * value. The base class wraps each setter between GetPropertyBlock and SetPropertyBlock. The rain
 * render texture is bound once, from the base constructor.
 */
using TellaDor.Services.EnvironmentService;
using TellaDor.Vehicles;
using UnityEngine;

public class CustomGlassHelper : GlassHelper
{
    public const string BROKEN_GLASS_SHADER_PROPERTY = "_BrokenIntensity";
    public const string RAIN_DROP_INTENSITY = "_RainDropIntensity";
    public const string RAIN_IOR = "_RainIOR";
    public const string STATIC_RAIN_IOR = "_StaticRainIOR";

    public override string BrokenGlassShaderProperty => BROKEN_GLASS_SHADER_PROPERTY;
    public override string RainDropShaderProperty => RAIN_DROP_INTENSITY;
    public override string RainIORShaderProperty => RAIN_IOR;
    public override string StaticRainIORShaderProperty => STATIC_RAIN_IOR;

    public CustomGlassHelper(IEnvironmentService environmentService, GameObject windshieldGo,
        SkinnedMeshRenderer vehicleSkinnedMesh, EnvironmentSetting setting) : base(environmentService, windshieldGo, vehicleSkinnedMesh, setting)
    {
    }

    /// <summary>
    /// Runs from inside the base constructor. At that point _block already exists, but the base
    /// class has not yet assigned _setting.
    /// </summary>
    protected override void SetRenderTexture(SkinnedMeshRenderer vehicleSkinnedMesh, Camera camera)
    {
        // Without a target texture, the method only logs a warning and binds nothing, so raindrops
        // do not show on the glass.
        if (camera.targetTexture == null)
        {
            Debug.LogWarning(
                "WindshieldManager --> La lluvia no se está renderizando a textura. Es necesario settear la textura \"RainToTexture\" en la camara.targetTexture \"OnGlass\".");
        }
        else
        {
            // The block is read first so values already set on the mesh, such as broken or mud
            // intensity, survive the texture assignment.
            vehicleSkinnedMesh.GetPropertyBlock(_block);
            _block.SetTexture("_RainRenderTexture", camera.targetTexture);
            vehicleSkinnedMesh.SetPropertyBlock(_block);
        }

    }

    /// <summary>
    /// Only edits _block. DisabledOnWeather reads and applies the block around this call.
    /// </summary>
    protected override void DisableWeatherProperties()
    {
        _block.SetFloat(StaticRainIntensityShaderProperty, 0f);
        _block.SetFloat(RAIN_DROP_INTENSITY, 0f);
    }

    protected override void SetRainProperties(RainyModifier.Sets set)
    {
        _block.SetFloat(StaticRainIntensityShaderProperty, set.StaticRainIntensity);
        _block.SetFloat(RAIN_DROP_INTENSITY, set.RainIntensity);
    }

    protected override void SetHailProperties(HailModifier.Sets set)
    {
        _block.SetFloat(StaticRainIntensityShaderProperty, set.StaticRainIntensity);
        _block.SetFloat(RAIN_DROP_INTENSITY, set.HailIntensity);
    }

    protected override void SetSnowProperties(SnowModifier.Sets set)
    {
        _block.SetFloat(StaticRainIntensityShaderProperty, set.StaticRainIntensity);
        _block.SetFloat(RAIN_DROP_INTENSITY, set.SnowIntensity);
    }
}
