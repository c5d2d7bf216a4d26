// The kinds of zone where material is loaded or unloaded in the mining exercises.
public enum UnloadZone
{
    None,
    Sand,
    Rocks,
    SandDumper,
    RockDumper,
    Crusher,
    SandLoadZone,
    RockLoadZone
}
