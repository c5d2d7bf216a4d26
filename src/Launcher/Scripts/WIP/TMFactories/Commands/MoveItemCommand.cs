using TellaDor;
using TMCommand;
using UnityEngine;

/// <summary>
/// Class MoveItemCommand, used to move a item inside editor mood.
/// </summary>
public partial class MoveItemCommand : ITMCommand
{
    private GameObject targetObject;
    
    private ItemController itemController;
    
    public MoveItemCommand(GameObject targetObject, Vector3 originalPosition, Vector3 newPosition)
    {
        this.targetObject = targetObject;
        this.originalPosition = originalPosition;
        this.newPosition = newPosition;
        itemController = targetObject.GetComponentInChildren<ItemController>();
        if (itemController == null)
            Debug.LogError("Could not find ItemController for the moving target object");
    }

    /// <summary>
    /// Move the item
    /// </summary>
    public void Execute()
    {
        targetObject.transform.position = newPosition;
        if (itemController != null)
            itemController.MoveItem();
    }

    /// <summary>
    /// Move the item back to original position
    /// </summary>
    public void Undo()
    {
        targetObject.transform.position = originalPosition;
        if (itemController != null)
            targetObject.GetComponentInChildren<ItemController>().MoveItem();
    }
    
    public void Clear()
    {
    }
}
