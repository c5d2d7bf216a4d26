// The project's SpawnPointHelper, its box fields: the size of the room a vehicle needs at the spawn point and its
// offset from the point (handed to ColliderFreeRoomVisualHelper).
using UnityEngine;

public partial class SpawnPointHelper
{
    public Vector3 size;
    public Vector3 offset;
}
