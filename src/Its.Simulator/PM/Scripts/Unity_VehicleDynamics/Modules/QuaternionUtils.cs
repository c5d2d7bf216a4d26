// Angles read off a rotation: the roll (about the forward axis, in radians) of a vehicle's rotation.
using UnityEngine;

public static class QuaternionUtils
{
    // Roll of Unity's Z-X-Y Euler decomposition, in radians in (-PI, PI].
    public static float GetRoll(Quaternion q)
    {
        return Mathf.Atan2(2f * (q.x * q.y + q.w * q.z), 1f - 2f * (q.x * q.x + q.z * q.z));
    }
}
