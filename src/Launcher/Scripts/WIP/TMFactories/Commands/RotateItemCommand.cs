/*
 * An undoable command that rotates an editor item. Execute sets the target's world rotation to the
 * new value and Undo restores the original; after each change, the item's ItemController, if one
 * was found, is told through RotateItem.
 */
using TellaDor;
using TMCommand;
using UnityEngine;

/// <summary>
/// Class RotateItemCommand, used to rotate a item inside editor mood.
/// </summary>
public partial class RotateItemCommand : ITMCommand
{
    private GameObject targetObject;
    
    private ItemController itemController;

    public RotateItemCommand(GameObject gameObject, Quaternion originalRotation, Quaternion newRotation)
    {
        targetObject = gameObject;
        this.originalRotation = originalRotation;
        this.newRotation = newRotation;
        // GetComponentInChildren also checks the target itself. If nothing is found, only a log is
        // written, and Execute and Undo still rotate the transform.
        itemController = targetObject.GetComponentInChildren<ItemController>();
        if (itemController == null)
            Debug.Log("Could not find target object's ItemController");
    }

    public void Execute()
    {
        targetObject.transform.rotation = newRotation;
        if (itemController != null)
            itemController.RotateItem();
    }

    public void Undo()
    {
        targetObject.transform.rotation = originalRotation;
        if (itemController != null)
            itemController.RotateItem();
    }
    
    public void Clear()
    {
    }
}
