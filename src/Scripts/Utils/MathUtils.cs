using System;
using UnityEngine;

// The project's small math helpers: linear remapping between ranges, float comparison, multiples, truncation,
// horizontal distance and signed angles.
public static class MathUtils
{
    /// <summary>Maps value from [fromMin, fromMax] to [toMin, toMax] linearly (not clamped).</summary>
    public static float Scale(float value, float fromMin, float fromMax, float toMin, float toMax)
    {
        float range = fromMax - fromMin;
        if (range == 0f)
            return toMin;
        return toMin + (value - fromMin) * (toMax - toMin) / range;
    }

    /// <summary>True when the two floats are equal within float precision (as Unity's Mathf.Approximately).</summary>
    public static bool AreEquals(float a, float b)
    {
        return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);
    }

    public static bool IsMultipleOf(int value, int divisor)
    {
        return divisor != 0 && value % divisor == 0;
    }

    /// <summary>Cuts value to the given number of decimals, towards zero.</summary>
    public static float Truncate(float value, int decimals)
    {
        double factor = Math.Pow(10, decimals);
        return (float)(Math.Truncate(value * factor) / factor);
    }

    /// <summary>Distance between two points on the horizontal (XZ) plane.</summary>
    public static float DistanceXZ(Vector3 a, Vector3 b)
    {
        float dx = a.x - b.x;
        float dz = a.z - b.z;
        return (float)Math.Sqrt(dx * dx + dz * dz);
    }

    /// <summary>Turns an angle in degrees into the range (-180, 180].</summary>
    public static float ToNegativeAngle(float angle)
    {
        angle %= 360f;
        if (angle > 180f)
            angle -= 360f;
        else if (angle <= -180f)
            angle += 360f;
        return angle;
    }

    /// <summary>Turns each angle (degrees) of a set of Euler angles into the range (-180, 180].</summary>
    public static Vector3 ToNegativeAngle(Vector3 angles)
    {
        return new Vector3(ToNegativeAngle(angles.x), ToNegativeAngle(angles.y), ToNegativeAngle(angles.z));
    }
}
