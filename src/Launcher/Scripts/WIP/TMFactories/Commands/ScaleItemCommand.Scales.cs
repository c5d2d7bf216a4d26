using UnityEngine;

// The other half of ScaleItemCommand: the item's local scale before and after the scaling.
public partial class ScaleItemCommand
{
    private readonly Vector3 originalScale;
    private readonly Vector3 newScale;
}
