using UnityEngine;

// The other half of SpawnPointHelper: the free box (size and offset) it gives every spawn point's helper to check.
public partial class SpawnPointHelper
{
    public Vector3 size;
    public Vector3 offset;
}
