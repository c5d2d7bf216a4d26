/*
 * Reads and writes Unity vectors and colors as consecutive 32-bit floats, so reads must use the
 * same component order as writes: x, y, z for Vector3 and r, g, b, a for Color.
 */
using System.IO;
using UnityEngine;

public static class BinaryStreamUtils
{
    public static float ReadFloat(this BinaryReader reader)
    {
        return reader.ReadSingle();
    }

    public static Vector3 ReadVector3(this BinaryReader reader)
    {
        float x = reader.ReadSingle();
        float y = reader.ReadSingle();
        float z = reader.ReadSingle();

        return new Vector3(x, y, z);
    }

    public static Color ReadColor(this BinaryReader reader)
    {
        float r = reader.ReadSingle();
        float g = reader.ReadSingle();
        float b = reader.ReadSingle();
        float a = reader.ReadSingle();

        return new Color(r, g, b, a);
    }

    public static void Write(this BinaryWriter writer, Vector3 v3)
    {
        writer.Write(v3.x);
        writer.Write(v3.y);
        writer.Write(v3.z);
    }

    /// <summary>
    /// Writes six floats, local position then local Euler angles, both relative to the parent;
    /// reading them back takes two ReadVector3 calls in that order.
    /// </summary>
    public static void Write(this BinaryWriter writer, Transform t)
    {
        writer.Write(t.localPosition);
        writer.Write(t.localEulerAngles);
    }

    public static void Write(this BinaryWriter writer, Color color)
    {
        writer.Write(color.r);
        writer.Write(color.g);
        writer.Write(color.b);
        writer.Write(color.a);
    }
}
