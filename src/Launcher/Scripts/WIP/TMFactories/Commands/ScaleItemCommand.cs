/*
 * An undoable command that scales an editor item. Execute sets the target's local scale to the new
 * value and Undo restores the original, and each change is reported to the item's ItemController
 * through ScaleItem when a controller was found.
 */
using TellaDor;
using TMCommand;
using UnityEngine;

/// <summary>
/// Class ScaleItemCommand, used to scale a item inside editor mood.
/// </summary>
public partial class ScaleItemCommand : ITMCommand
{
    private GameObject targetObject;
    
    private ItemController itemController;

    public ScaleItemCommand(GameObject targetObject, Vector3 originalScale, Vector3 newScale)
    {
        this.targetObject = targetObject;
        this.originalScale = originalScale;
        this.newScale = newScale;
        // Looks upward first, starting at the target itself, then falls back to its children. This
        // lets the target be a child part of an item; without either, scaling still happens, just
        // unreported.
        itemController = targetObject.GetComponentInParent<ItemController>();
        if (itemController == null)
        {
            itemController = targetObject.GetComponentInChildren<ItemController>();
            if (itemController == null)
                Debug.LogError("Could not find target object's ItemController");
        }
    }

    public void Execute()
    {
        targetObject.transform.localScale = newScale;
        if (itemController != null)
            itemController.ScaleItem();
    }

    public void Undo()
    {
        targetObject.transform.localScale = originalScale;
        if (itemController != null)
            itemController.ScaleItem();
    }
    
    public void Clear()
    {
    }
}
