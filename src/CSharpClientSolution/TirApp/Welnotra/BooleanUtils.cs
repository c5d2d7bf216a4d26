// The project's boolean helpers: XNOR (true when both values are equal).
public static class BooleanUtils
{
    public static bool XNOR(bool a, bool b)
    {
        return a == b;
    }
}
