// Stand-in for Unity (UnityEngine): conversions between the public math types and the transform's own arithmetic.
namespace UnityEngine.StandIn
{
    internal static class MathBridge
    {
        // The public Vector3/Quaternion are still empty seeds on main: until they carry their fields these conversions
        // cannot carry values (to be completed when unity-math-net lands).
        public static V3 In(Vector3 v) => V3.Zero;
        public static Vector3 Out(V3 v) => default;
        public static Q In(Quaternion q) => Q.Identity;
        public static Quaternion Out(Q q) => default;
    }
}
