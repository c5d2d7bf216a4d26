using TellaDor.Log;
using TellaDor.Services;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.U2D;
using UnityEngine.UI;
using Zenject;

// The project's selectable HUD button widget (parameter, configuration and results buttons): a title and a selected
// value label; selecting, clicking (submit) and moving left/right are handed to the subclass. Its static ChangeSprite
// gives a button of a vertical list the sprite of its place in the list (first, last, or the only one).
namespace TellaDor.HUD
{
    public enum BUTTON_POSITION_SPRITE
    {
        FIRST,
        LAST,
        ALONE
    }

    public abstract class HSelectionButton : HWidget, ISelectHandler, ISubmitHandler, IPointerClickHandler, IMoveHandler
    {
        /// <summary>Sprite names in the HUD atlas for each place of a button in a list.</summary>
        public const string SPRITE_FIRST = "button_first";
        public const string SPRITE_LAST = "button_last";
        public const string SPRITE_ALONE = "button_alone";

        public Text ButtonTitle;
        public Text SelectionValueLabel;

        [Inject]
        protected ILocalizationService _localization;

        [Inject]
        protected IEventHUB eventHUB;

        protected IExtendedLogger logger = LogManager.Instance.GetLogger();

        protected string logTag;

        protected HSelectionButton()
        {
            logTag = GetType().Name;
        }

        public virtual void ProcessOnSelect() { }

        public virtual void ProcessOnClick() { }

        public virtual void OnMove(AxisEventData eventData) { }

        public void OnSelect(BaseEventData eventData)
        {
            if (ContainerScreen is IScreenHasSelectableObject selectableScreen)
                selectableScreen.lastSelectedObject = gameObject;
            ProcessOnSelect();
        }

        public void OnSubmit(BaseEventData eventData)
        {
            ProcessOnClick();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            ProcessOnClick();
        }

        public static void ChangeSprite(Button button, BUTTON_POSITION_SPRITE position, SpriteAtlas atlas)
        {
            if (button == null || atlas == null) return;

            string spriteName;
            switch (position)
            {
                case BUTTON_POSITION_SPRITE.FIRST: spriteName = SPRITE_FIRST; break;
                case BUTTON_POSITION_SPRITE.LAST: spriteName = SPRITE_LAST; break;
                default: spriteName = SPRITE_ALONE; break;
            }

            Sprite sprite = atlas.GetSprite(spriteName);
            if (sprite == null) return;

            Image image = button.targetGraphic as Image ?? button.GetComponent<Image>();
            if (image != null) image.sprite = sprite;
        }
    }
}
