// Stand-in for EdyCommonTools (Vehicle Physics Pro's tools): BiasedRatio, a bias curve over a ratio.
using System;

namespace EdyCommonTools
{
    public static class BiasedRatio
    {
        // Maps a ratio in [-1, 1] through a bias curve keeping its sign: bias 0.5 is linear,
        // below it the curve grows slowly at first, above it quickly.
        public static float BiasedLerpRaw(float x, float bias)
        {
            float sign = x < 0f ? -1f : 1f;
            float a = Math.Min(1f, Math.Abs(x));
            float b = Math.Max(0.001f, Math.Min(0.999f, bias));
            float r = a / ((1f / b - 2f) * (1f - a) + 1f);
            return sign * r;
        }
    }
}
