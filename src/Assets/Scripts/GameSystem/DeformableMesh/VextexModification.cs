// The project's dig mark of one ground vertex: how far the mark has faded in (0..1) now and at the previous frame.
public struct VextexModification
{
    public float actualValue;
    public float prevValue;
}
