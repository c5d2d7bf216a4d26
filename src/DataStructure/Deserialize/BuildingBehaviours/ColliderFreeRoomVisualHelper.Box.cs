using UnityEngine;

// The other half of ColliderFreeRoomVisualHelper: the size of the free box checked in front of a spawn point and its
// offset from the spawn point (set by SpawnPointHelper, reset to a car-sized box).
public partial class ColliderFreeRoomVisualHelper
{
    public Vector3 size;
    public Vector3 offset;
}
