using TellaDor.Services;
using TMCommand;
using UnityEngine;

/// <summary>
/// Command to delete a TM item from the scene
/// </summary>
public class DeleteItemCommand : ITMCommand
{
    /// <summary>
    /// The item that is going to be deleted from the scene
    /// </summary>
    private GameObject item;

    /// <summary>
    /// Prefab of the item that is going to be deleted
    /// </summary>
    private GameObject basePrefab;

    /// <summary>
    /// Constructor for the DeleteItem object
    /// </summary>
    /// <param name="item">Item to be deleted</param>
    /// <param name="basePrefab">Base prefab of the item to be deleted</param>
    public DeleteItemCommand(GameObject item, GameObject basePrefab)
    {
        this.item = item;
        this.basePrefab = basePrefab;
        itemController = item.GetComponentInChildren<ItemController>();
        if (itemController == null)
            Debug.LogError("Could not find ItemController for the target object");
    }
    private ItemController itemController;

    /// <summary>
    /// Method to delete the item
    /// </summary>
    public void Execute()
    {
        item.SetActive(false);
        if (itemController != null)
            itemController.DeleteItemFromXML();
    }

    /// <summary>
    /// Method to recover the item
    /// </summary>
    public void Undo()
    {
        item.SetActive(true);
        if (itemController != null)
            itemController.AddItemToXML();
    }

    public void Clear()
    {
    }
}
