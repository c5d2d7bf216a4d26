using UnityEngine;

// The other half of WindTunnel: where the wind effect sits from the centroid of the area the wind meets, in the
// drag manager's axes.
public partial class WindTunnel
{
    public Vector3 offset;
}
