using UnityEngine;

// The other half of RotateItemCommand: the item's rotation before and after the rotation.
public partial class RotateItemCommand
{
    private readonly Quaternion originalRotation;
    private readonly Quaternion newRotation;
}
