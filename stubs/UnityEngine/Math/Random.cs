// Stand-in for Unity (UnityEngine): Random, the engine's pseudo-random numbers (System.Random underneath).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Generator = new System.Random();
        private static int s_Seed;

        public static void InitState(int seed)
        {
            s_Seed = seed;
            s_Generator = new System.Random(seed);
        }

        public static int seed
        {
            get => s_Seed;
            set => InitState(value);
        }

        // Float range: both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = (float)(s_Generator.Next(0, 0x1000000 + 1) / (double)0x1000000);
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        // Int range: max excluded; when max <= min, min is returned (or the range is swapped, as Unity does).
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (maxExclusive < minInclusive) return s_Generator.Next(maxExclusive + 1, minInclusive + 1);
            return s_Generator.Next(minInclusive, maxExclusive);
        }

        public static float value => Range(0f, 1f);

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float angle = Range(0f, 2f * Mathf.PI);
                float r = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
                return new Vector3(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle), z);
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0);

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Range(0f, 2f * Mathf.PI);
                float r = (float)Math.Sqrt(value);
                return new Vector2(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle));
            }
        }

        public static Quaternion rotation
        {
            get
            {
                // Uniform random rotation (Shoemake).
                float u1 = value, u2 = Range(0f, 2f * Mathf.PI), u3 = Range(0f, 2f * Mathf.PI);
                float a = (float)Math.Sqrt(1f - u1), b = (float)Math.Sqrt(u1);
                return new Quaternion(a * (float)Math.Sin(u2), a * (float)Math.Cos(u2), b * (float)Math.Sin(u3), b * (float)Math.Cos(u3));
            }
        }
    }
}
