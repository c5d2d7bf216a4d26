// The project's boolean helpers.
public static class BooleanUtils
{
    /// <summary>Exclusive NOR: true when both values are equal.</summary>
    public static bool XNOR(bool a, bool b)
    {
        return a == b;
    }
}
