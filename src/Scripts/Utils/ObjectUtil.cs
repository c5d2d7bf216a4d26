// The project's null checks, called both as ObjectUtil.IsNull(x) and as x.IsNull().
// A destroyed UnityEngine.Object counts as null, as Unity's own == does.
public static class ObjectUtil
{
    public static bool IsNull(this object obj)
    {
        if (obj == null)
            return true;
        UnityEngine.Object unityObject = obj as UnityEngine.Object;
        return (object)unityObject != null && unityObject == null;
    }

    public static bool IsNotNull(this object obj)
    {
        return !IsNull(obj);
    }
}
