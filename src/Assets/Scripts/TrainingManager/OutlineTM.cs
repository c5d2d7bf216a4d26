using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Highlight of a Training-Manager asset under the mouse in the editor: its renderers are tinted while the pointer is
/// over it and get their colours back when it leaves (also called directly to clear the highlight).
/// </summary>
public class OutlineTM : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Color outlineColor = Color.yellow;

    private readonly Dictionary<Material, Color> originalColors = new Dictionary<Material, Color>();

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (originalColors.Count > 0)
            return;

        foreach (Renderer renderer in transform.root.GetComponentsInChildren<Renderer>())
        {
            Material material = renderer.material;
            originalColors[material] = material.color;
            material.color = Color.Lerp(material.color, outlineColor, 0.5f);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        foreach (KeyValuePair<Material, Color> original in originalColors)
        {
            if (original.Key != null)
                original.Key.color = original.Value;
        }
        originalColors.Clear();
    }
}
