using System;
using System.Collections.Generic;

// The project's smooth noise over time: Perlin is one layer (1D gradient noise scaled to 0..amplitude at a given
// frequency); ComplexNoise adds its layers to a base value (e.g. wind gusts around 1, fuel-rate jitter).
[Serializable]
public class ComplexNoise
{
    [Serializable]
    public class Perlin
    {
        public float amplitude = 1f;
        public float frequency = 1f;
        public float offset;

        public float value { get; private set; }

        public void Update(float time)
        {
            value = (Noise(time * frequency + offset) * 0.5f + 0.5f) * amplitude;
        }

        // 1D gradient noise in -1..1: a pseudo-random slope at each integer, blended with the smootherstep curve.
        private static float Noise(float x)
        {
            int i0 = (int)Math.Floor(x);
            float t = x - i0;
            float g0 = Gradient(i0);
            float g1 = Gradient(i0 + 1);
            float v0 = g0 * t;
            float v1 = g1 * (t - 1f);
            float fade = t * t * t * (t * (t * 6f - 15f) + 10f);
            return Math.Max(-1f, Math.Min(1f, 2f * (v0 + (v1 - v0) * fade)));
        }

        private static float Gradient(int i)
        {
            unchecked
            {
                uint h = (uint)i * 374761393u + 668265263u;
                h = (h ^ (h >> 13)) * 1274126177u;
                h ^= h >> 16;
                return (h & 0xFFFF) / 32767.5f - 1f;
            }
        }
    }

    public float baseValue = 1f;
    public List<Perlin> layers = new List<Perlin>();

    public float finalValue { get; private set; } = 1f;

    public void Update(float time)
    {
        float sum = baseValue;
        foreach (Perlin layer in layers)
        {
            layer.Update(time);
            sum += layer.value - 0.5f * layer.amplitude;
        }
        finalValue = sum;
    }
}
