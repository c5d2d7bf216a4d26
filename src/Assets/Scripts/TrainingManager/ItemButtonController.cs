/*
 * Swaps a button's icon between a normal and a hover sprite as the pointer enters and leaves it,
 * and resizes the image to each sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ItemButtonController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Image icon;

    [SerializeField]
    private Image subpanelArrow;

    [SerializeField]
    private Sprite iconNormalSprite;

    [SerializeField]
    private Sprite iconHoverSprite;

    #region Public Properties
    public Image Icon
    {
        get { return icon; }
    }

    public Image SubpanelArrow
    {
        get { return subpanelArrow; }
    }

    public Sprite IconNormalSprite
    {
        get { return iconNormalSprite; }
        set { iconNormalSprite = value; }
    }

    public Sprite IconHoverSprite
    {
        get { return iconHoverSprite; }
        set { iconHoverSprite = value; }
    }
    #endregion

    #region Public methods

    // On hover enter
    public void OnPointerEnter(PointerEventData eventData)
    {
        SetIcon(IconHoverSprite);
    }

    // On hover exit
    public void OnPointerExit(PointerEventData eventData)
    {
        SetIcon(IconNormalSprite);
    }

    // On disable element set normal icon
    private void OnDisable()
    {
        // Resetting here means a button hidden while hovered does not reappear in its hover look.
        SetIcon(IconNormalSprite);
    }

    // Set icon sprite
    private void SetIcon(Sprite sprite)
    {
        // A missing image or an unassigned sprite leaves the icon unchanged. Otherwise
        // SetNativeSize resizes the image's rect to the new sprite's pixel size.
        if (Icon != null && sprite != null)
        {
            Icon.sprite = sprite;
            Icon.SetNativeSize();
        }
    }
    #endregion
}
