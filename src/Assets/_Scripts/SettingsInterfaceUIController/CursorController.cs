/*
 * Changes the cursor while the pointer is over this UI element. Entering sets the enter texture
 * and leaving sets the exit texture, so the exit texture acts as the resting cursor.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CursorController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    public Texture2D OnPointerEnterSprite;
    /// <summary>
    /// A hotspot is the pixel within the texture that marks the click point.
    /// </summary>
    public Vector2 OnEnterHotspot = new Vector2(15f,5f);
    public Texture2D OnPointerExitSprite;
    public Vector2 OnExitHotspot = new Vector2(7f, 7f);

    public void OnPointerEnter(PointerEventData eventData) {
        Cursor.SetCursor(OnPointerEnterSprite, OnEnterHotspot, CursorMode.Auto);
    }

    public void OnPointerExit(PointerEventData eventData) {
        Cursor.SetCursor(OnPointerExitSprite, OnExitHotspot, CursorMode.Auto);
    }
}
