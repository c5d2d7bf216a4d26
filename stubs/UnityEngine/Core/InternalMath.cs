// Stand-in for Unity (UnityEngine): private vector and rotation arithmetic used by the transform hierarchy.
using System;

namespace UnityEngine.StandIn
{
    internal struct V3
    {
        public float x, y, z;
        public V3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static readonly V3 Zero = new V3(0, 0, 0);
        public static readonly V3 One = new V3(1, 1, 1);
        public static readonly V3 Up = new V3(0, 1, 0);
        public static readonly V3 Right = new V3(1, 0, 0);
        public static readonly V3 Forward = new V3(0, 0, 1);
        public static V3 operator +(V3 a, V3 b) => new V3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static V3 operator -(V3 a, V3 b) => new V3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static V3 operator -(V3 a) => new V3(-a.x, -a.y, -a.z);
        public static V3 operator *(V3 a, float s) => new V3(a.x * s, a.y * s, a.z * s);
        public static V3 Mul(V3 a, V3 b) => new V3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static V3 Div(V3 a, V3 b) => new V3(SafeDiv(a.x, b.x), SafeDiv(a.y, b.y), SafeDiv(a.z, b.z));
        private static float SafeDiv(float a, float b) => b == 0f ? 0f : a / b;
        public static float Dot(V3 a, V3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static V3 Cross(V3 a, V3 b) => new V3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public float Length => MathF.Sqrt(x * x + y * y + z * z);
        public V3 Normalized { get { float l = Length; return l > 1e-5f ? this * (1f / l) : Zero; } }
    }

    internal struct Q
    {
        public float x, y, z, w;
        public Q(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static readonly Q Identity = new Q(0, 0, 0, 1);

        public static Q operator *(Q a, Q b) => new Q(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static V3 operator *(Q q, V3 v)
        {
            var u = new V3(q.x, q.y, q.z);
            V3 t = V3.Cross(u, v) * 2f;
            return v + t * q.w + V3.Cross(u, t);
        }

        public Q Inverse
        {
            get
            {
                float n = x * x + y * y + z * z + w * w;
                if (n <= 0f) return Identity;
                return new Q(-x / n, -y / n, -z / n, w / n);
            }
        }

        public Q Normalized
        {
            get
            {
                float n = MathF.Sqrt(x * x + y * y + z * z + w * w);
                return n < 1e-8f ? Identity : new Q(x / n, y / n, z / n, w / n);
            }
        }

        private const float Deg = MathF.PI / 180f;

        public static Q AngleAxis(float degrees, V3 axis)
        {
            V3 a = axis.Normalized;
            if (a.Length == 0f) return Identity;
            float h = degrees * Deg * 0.5f, s = MathF.Sin(h);
            return new Q(a.x * s, a.y * s, a.z * s, MathF.Cos(h));
        }

        // Unity's order: Z first, then X, then Y (q = qY * qX * qZ).
        public static Q Euler(V3 e) => AngleAxis(e.y, V3.Up) * AngleAxis(e.x, V3.Right) * AngleAxis(e.z, V3.Forward);

        public V3 EulerAngles
        {
            get
            {
                Q q = Normalized;
                float m02 = 2f * (q.x * q.z + q.w * q.y), m12 = 2f * (q.y * q.z - q.w * q.x), m22 = 1f - 2f * (q.x * q.x + q.y * q.y);
                float m10 = 2f * (q.x * q.y + q.w * q.z), m11 = 1f - 2f * (q.x * q.x + q.z * q.z);
                float m20 = 2f * (q.x * q.z - q.w * q.y), m00 = 1f - 2f * (q.y * q.y + q.z * q.z);
                float sx = Math.Clamp(-m12, -1f, 1f);
                float ex = MathF.Asin(sx), ey, ez;
                if (MathF.Abs(sx) < 0.99999f)
                {
                    ey = MathF.Atan2(m02, m22);
                    ez = MathF.Atan2(m10, m11);
                }
                else
                {
                    ey = MathF.Atan2(-m20, m00);
                    ez = 0f;
                }
                return new V3(Wrap(ex / Deg), Wrap(ey / Deg), Wrap(ez / Deg));
            }
        }

        private static float Wrap(float a)
        {
            a %= 360f;
            if (a < 0f) a += 360f;
            if (a >= 359.9999f) a = 0f;
            return a;
        }

        public static Q LookRotation(V3 forward, V3 up)
        {
            V3 f = forward.Normalized;
            if (f.Length == 0f) return Identity;
            V3 r = V3.Cross(up, f).Normalized;
            if (r.Length == 0f) return FromTo(V3.Forward, f);
            V3 u = V3.Cross(f, r);
            return FromBasis(r, u, f);
        }

        // Rotation whose matrix columns are the given axes.
        private static Q FromBasis(V3 c0, V3 c1, V3 c2)
        {
            float m00 = c0.x, m10 = c0.y, m20 = c0.z;
            float m01 = c1.x, m11 = c1.y, m21 = c1.z;
            float m02 = c2.x, m12 = c2.y, m22 = c2.z;
            float trace = m00 + m11 + m22;
            Q q;
            if (trace > 0f)
            {
                float s = MathF.Sqrt(trace + 1f) * 2f;
                q = new Q((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
            }
            else if (m00 > m11 && m00 > m22)
            {
                float s = MathF.Sqrt(1f + m00 - m11 - m22) * 2f;
                q = new Q(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
            }
            else if (m11 > m22)
            {
                float s = MathF.Sqrt(1f + m11 - m00 - m22) * 2f;
                q = new Q((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
            }
            else
            {
                float s = MathF.Sqrt(1f + m22 - m00 - m11) * 2f;
                q = new Q((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
            }
            return q.Normalized;
        }

        public static Q FromTo(V3 from, V3 to)
        {
            V3 a = from.Normalized, b = to.Normalized;
            if (a.Length == 0f || b.Length == 0f) return Identity;
            float d = V3.Dot(a, b);
            if (d < -0.999999f)
            {
                V3 axis = V3.Cross(V3.Right, a);
                if (axis.Length < 1e-6f) axis = V3.Cross(V3.Up, a);
                return AngleAxis(180f, axis);
            }
            V3 c = V3.Cross(a, b);
            return new Q(c.x, c.y, c.z, 1f + d).Normalized;
        }
    }
}
