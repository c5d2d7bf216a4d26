// The project's ColliderFreeRoomVisualHelper, its box fields: the size of the room checked for free space and its
// offset from the object (SpawnPointHelper hands its own over).
using UnityEngine;

public partial class ColliderFreeRoomVisualHelper
{
    public Vector3 size;
    public Vector3 offset;
}
