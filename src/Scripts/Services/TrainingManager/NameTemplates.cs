// The project's NameTemplates: fixed names of the Training Manager's scene objects (halo child, editor tag).
public static class NameTemplates
{
    /// <summary>Name of the halo child a trigger instantiates (SmartTrigger.SetHalo) and finds again (TriggerController).</summary>
    public const string tm_string_halo = "tm_halo";

    /// <summary>Tag of the objects the Training Manager editor places in the scene.</summary>
    public const string EditorAssetTag = "EditorAsset";
}
