using UnityEngine;

// The project's traffic on the deformable snow surface: the traffic service's handle on the marks its vehicles leave.
public class DeformableSurfaceTraffic : MonoBehaviour
{
}
