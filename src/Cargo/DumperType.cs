// What a dumper called to a zone carries.
public enum DumperType
{
    Sand,
    Rocks
}
