using TellaDor.Services.EnvironmentService;

/// <summary>
/// Extends the IModifierEnvironment interface in order to have a better management.
/// </summary>
public static class EnvironmentUtils
{
    /// <summary>
    /// Enumeration of the different types of modifiers.
    /// </summary>
    public enum ModifierType
    {
        Fog = 0,
        Oil,
        Aquaplaning,
        Icy,
        Rainy,
        Hail,
        DegradatedAsphalt,
        IcyAdherent ,
        Invalid
    }

    /// <summary>
    /// Gets the type of the modifier depending of the IModifierEnvironment type.
    /// </summary>
    /// <param name="preset">IModifierEnvironment to take into account.</param>
    /// <returns><see cref="ModifierType"/> result.</returns>
    public static ModifierType GetModifierType(this IModifierEnvironment preset)
    {
        if (preset is FogModifier)
            return ModifierType.Fog;
        if (preset is AquaplaningModifier)
            return ModifierType.Aquaplaning;
        if (preset is OilModifier)
            return ModifierType.Oil;
        if (preset is IcyModifier)
            return ModifierType.Icy;
        if (preset is RainyModifier)
            return ModifierType.Rainy;
        if (preset is HailModifier)
            return ModifierType.Hail;
        if (preset is DegradedAsphaltModifier)
            return ModifierType.DegradatedAsphalt;
        if (preset is IcyAdherentModifier)
            return ModifierType.IcyAdherent;
        return ModifierType.Invalid;
    }

    public static string ModifierPresetToNotModifierString(this IModifierEnvironment preset)
    {
        return string.Empty;
    }

    /// <summary>
    /// Take the configuration id from the modifier.
    /// In case of being null, it will take the name provided by parameter.
    /// </summary>
    /// <param name="modifier">Current modifier.</param>
    /// <param name="defaultName">String to give if the modifier is null.</param>
    /// <returns>Config ID from the modifier or defaultName if the modifier is empty.</returns>
    public static string ExtractConfigurationId(this IModifierEnvironment modifier, string defaultName)
    {
        return ObjectUtil.IsNotNull(modifier) ? modifier.ConfigurationId : defaultName;
    }
}
