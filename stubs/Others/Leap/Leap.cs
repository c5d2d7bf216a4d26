// Stand-in for the Leap Motion Unity modules (Leap.Unity): the serializable dictionary and the VR temporal warping settings.
using System.Collections.Generic;
using UnityEngine;

namespace Leap.Unity
{
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue> { }

    // Timing warp between the Leap device and the headset; only its offset settings are held (no device here).
    public class LeapVRTemporalWarping : MonoBehaviour
    {
        public bool allowManualDeviceOffset;
        public float deviceOffsetYAxis;
        public float deviceOffsetZAxis;
        public float deviceTiltXAxis;
    }
}
