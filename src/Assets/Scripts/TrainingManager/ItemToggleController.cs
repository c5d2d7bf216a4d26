/*
 * Shows the on or off sprite behind a toggle to match its state. Start syncs it once, and callers
 * call ChangeBackground again after changing isOn.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemToggleController : MonoBehaviour
{
    [SerializeField]
    private Toggle toggle;

    [SerializeField]
    private Image background;

    [SerializeField]
    private Sprite onSprite;

    [SerializeField]
    private Sprite offSprite;

    private void Start()
    {
        ChangeBackground();
    }
    #region Public Methods

    public void ChangeBackground()
    {
        if (toggle.isOn)
            background.sprite = onSprite;
        else
            background.sprite = offSprite;
    }
    #endregion   
}
