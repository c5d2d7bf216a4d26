using UnityEngine;

// The other half of CreateItemCommand: the position where the item is created (and created again on redo).
public partial class CreateItemCommand
{
    private readonly Vector3 position;
}
