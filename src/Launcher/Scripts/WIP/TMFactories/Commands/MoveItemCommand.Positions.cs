using UnityEngine;

// The other half of MoveItemCommand: the item's position before and after the move.
public partial class MoveItemCommand
{
    private readonly Vector3 originalPosition;
    private readonly Vector3 newPosition;
}
