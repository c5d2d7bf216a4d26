/*
 * Keeps at most one live instance per SpecialScreenID: ShowScreen instantiates the database prefab
 * on first request, injects it through the container, and on every call re-places it under this
 * transform at the given position and size; HideScreen and HideAll destroy instances and drop them
 * from the map. Initialize must run before the first ShowScreen.
 */
using System.Collections.Generic;
using Zenject;
using UnityEngine;
using TellaDor.Services;

/*
* @file: SpecialScreenManager.cs
* @brief: Implements SpecialScreenService and manage the special screens positions.
*/
public class SpecialScreenManager : MonoBehaviour {
    public SpecialScreenDatabase ddbb;
    
    private Dictionary<SpecialScreenID, GameObject> showingScreens = new Dictionary<SpecialScreenID, GameObject>();
    
    DiContainer container;

    public void Initialize(DiContainer container)
    {
        this.container = container;
    }

    public void ShowScreen(SpecialScreenID id, float xPos, float yPos, float width, float height)
    {
        if (!showingScreens.ContainsKey(id))
        {
            showingScreens[id] = GameObject.Instantiate(ddbb.GetScreen(id).screenGo);
            container.InjectGameObject(showingScreens[id]);
        }
        GameObject screen = showingScreens[id];

        RectTransform screenRect = screen.GetComponent<RectTransform>();
        // Both anchors at zero pin the rect to the parent's lower-left corner, so sizeDelta
        // becomes the absolute width and height.
        screenRect.anchorMax = Vector2.zero;
        screenRect.anchorMin = Vector2.zero;
        screenRect.localPosition = new Vector3(xPos, yPos, 0);
        screenRect.sizeDelta = new Vector2(width, height);
        screenRect.localScale = Vector3.one;
        screenRect.SetParent(transform, false);
    }

    public void HideScreen(SpecialScreenID id)
    {
        if (!showingScreens.ContainsKey(id))
            return;

        Destroy(showingScreens[id].gameObject);
        showingScreens.Remove(id);
    }

    public void HideAll()
    {
        foreach(GameObject go in showingScreens.Values)
        {
            Destroy(go);
        }

        showingScreens.Clear();
    }
}
