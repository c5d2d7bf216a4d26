using TellaDor.Services;
using TMCommand;
using UnityEngine;

/// <summary>
/// Command to create a new TM item like trigger or spawn point
/// </summary>
public partial class CreateItemCommand : ITMCommand
{
    private GameObject item;
    /// <summary>
    /// Store the prefab used to create the item
    /// </summary>
    private readonly GameObject basePrefab;
    /// <summary>
    /// Store the type of creation
    /// </summary>
    private readonly TMItemType type;

    private ITrainingManagerEditorSceneService tmSceneService;
    
    private ItemController itemController;

    /// <summary>
    /// Constructor for the CreateItem object
    /// </summary>
    /// <param name="prefab">Base prefab of the item to be created</param>
    /// <param name="type">Type of creation, if trigger or spawn point</param>
    /// <param name="position">Position where the new object is created</param>
    /// <param name="tmSceneService">Service to create the item</param>
    public CreateItemCommand(GameObject prefab, TMItemType type, Vector3 position, ITrainingManagerEditorSceneService tmSceneService)
    {
        this.basePrefab = prefab;
        this.type = type;
        this.position = position;
        this.tmSceneService = tmSceneService;
    }
    
    /// <summary>
    /// Method to create the item in the scene
    /// </summary>
    public void Execute()
    {
        if (item == null)
        {
            // Create the game object with the required values 
            item = tmSceneService.CreateItem(basePrefab, type, position, Quaternion.identity);
            itemController = item.GetComponentInChildren<ItemController>();
            if (itemController == null)
                Debug.LogError("Could not find ItemController for the created item");
        }
        else if (!item.activeSelf)
        {
            item.SetActive(true);
            if (itemController != null)
                itemController.AddItemToXML();
        }
    }

    /// <summary>
    /// Method to remove the created item from the scene
    /// </summary>
    public void Undo()
    {
        item.SetActive(false);
        if (itemController != null)
            itemController.DeleteItemFromXML();
    }
    
    public void Clear()
    {
        itemController.UpdateValues();
        itemController.DeleteAndDestroyItem();
    }
}
