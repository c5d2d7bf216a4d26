// Stand-in for Unity (UnityEngine): conversions between the public math types and the transform's own arithmetic.
namespace UnityEngine.StandIn
{
    internal static class MathBridge
    {
        public static V3 In(Vector3 v) => new V3(v.x, v.y, v.z);
        public static Vector3 Out(V3 v) => new Vector3(v.x, v.y, v.z);
        public static Q In(Quaternion q) => new Q(q.x, q.y, q.z, q.w);
        public static Quaternion Out(Q q) => new Quaternion(q.x, q.y, q.z, q.w);
    }
}
