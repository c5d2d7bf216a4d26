/*
 * Base MonoBehaviour for HUD components, with services supplied by Zenject injection.
 * InitializeComponent must run first: it records the parent screen and descriptor and links each
 * direct child HWidget back to this component and screen. After that, ShowComponent and
 * HideComponent toggle either the descriptor's RootPanel or this GameObject. On screens under 1080
 * pixels tall, outside instructor and replay modes, CheckFontsAccordingResolution swaps child Text
 * fonts for the descriptor's static fonts.
 */
using System.Collections.Generic;
using TellaDor.Log;
using TellaDor.SimulatorModes;
using Zenject;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Must be implemented by all HUD components (any kind of panel, menu, page, etc.)
    /// As a general rule, these methods must be called from the Show Screen methods of the
    /// screen that contains the component.
    /// </summary>
    public abstract class AbstractHComponent : MonoBehaviour, IHComponent
    {
        /// <summary>
        /// InitializeComponent creates this list and hudComponents only when they are unassigned,
        /// and it adds none of the children it finds to either list.
        /// </summary>
        public List<HWidget> hudElements;

        public List<AbstractHComponent> hudComponents;

        [Inject]
        private ISimulatorModes _simulatorModes;
        [Inject]
        private ILocalizationService _localization;

        protected object _screenData;
        protected IHScreen _parentScreen;   //< Avoids the use of ShowScreen From the HUDManager


        [Inject]
        protected IGUIService _guiService;



        /// <summary>
        /// Resolved from the LogManager singleton when each instance is initialized.
        /// </summary>
        protected IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();

        /// <summary>
        /// Slightly off-white color that CheckFontCharacter uses to replace pure white text.
        /// </summary>
        private static readonly Color whiteText = new Color(0.9f, 0.9f, 0.9f);

        public abstract void ShowComponent(object screenData);

        public virtual string ComponentID
        {
            get
            {
                // The default ID is the instance's hash code as text, which is not guaranteed to
                // be unique across components.
                return GetHashCode().ToString();
            }
        }

        public ILocalizationService Localization
        {
            get { return _localization; }
        }

        public IHComponentDescriptor ComponentDescriptor
        {
            get;
            protected set;

        }



        public object ScreenData
        {
            get
            {
                return _screenData;
            }

            protected set
            {
                _screenData = value;
            }

        }

        public IHScreen ParentScreen
        {
            get
            {
                return _parentScreen;
            }
            protected set
            {
                _parentScreen = value;
            }
        }

        public IGUIService GUIService
        {
            get { return _guiService; }
        }

        /// <summary>
        /// Initialize the component.
        /// </summary>
        /// <param name="screen">The HUD screen that contains this component.</param>
        /// <param name="descriptor">The object that describes the subcomponents of this component.</param>
        public virtual void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _parentScreen = screen;
            ComponentDescriptor = descriptor;

            if (hudComponents == null)
                hudComponents = new List<AbstractHComponent>(transform.childCount);

            if (hudElements == null)
                hudElements = new List<HWidget>();


            for (int i = 0; i < transform.childCount; ++i)
            {
                HWidget btn = transform.GetChild(i).GetComponent<HWidget>();

                if (btn != null)
                {
                    btn.ParentComponent = this;
                    btn.ContainerScreen = screen;
                }

            }
        }

        /// <summary>
        /// Show this component.
        /// </summary>
        public virtual void ShowComponent()
        {
            // Requires ComponentDescriptor, which InitializeComponent sets. The RootPanel test
            // uses Unity's object truthiness, so a destroyed panel counts as absent and the
            // component's own GameObject is toggled instead.
            if (ComponentDescriptor.RootPanel)
                ComponentDescriptor.RootPanel.gameObject.SetActive(true);

            else
                HUDTools.SetActive(gameObject, true);
        }

        public void CheckFontsAccordingResolution()
        {
             // Example: a 900-pixel-tall screen in normal mode triggers the font swap, while any
             // height of 1080 or more never does.
             if(Screen.height<1080 && !_simulatorModes.IsInstructorMode() && !_simulatorModes.IsReplayMode())
                CheckFontCharacter();
        }

        /// <summary>
        /// Hide this component.
        /// </summary>
        public virtual void HideComponent()
        {
            if (ComponentDescriptor.RootPanel)
                ComponentDescriptor.RootPanel.gameObject.SetActive(false);

            else
                HUDTools.SetActive(gameObject, false);
        }

        protected void ToggleVisualActivation(Selectable toggle, bool active)
        {
            

            // Only Toggle controls get a sprite change; other Selectable types are left as they
            // are.
            if (toggle is Toggle)
            {
                if (active)
                    (((Toggle)toggle).targetGraphic as Image).sprite = ((Toggle)toggle).spriteState.pressedSprite;
                else
                {
                    // Without a disabled sprite, the current sprite is kept when deactivating.
                    if (((Toggle)toggle).spriteState.disabledSprite.IsNotNull())
                        (((Toggle)toggle).targetGraphic as Image).sprite = ((Toggle)toggle).spriteState.disabledSprite;

                }
            }
        }

        private void CheckFontCharacter()
        {
            // The descriptor is cast to AbstractHComponentDescriptor, which throws
            // InvalidCastException for any other descriptor type. The method returns with no
            // changes when that descriptor has no static Arial font.
            if (((AbstractHComponentDescriptor)this.ComponentDescriptor).staticArialFont == null)
                return;

            // The true argument includes Text components on inactive children.
            var texts = GetComponentsInChildren<Text>(true);
            for (int i = 0; i < texts.Length; ++i)
            {
                // The font size is saved before and restored after the font swap so each text
                // keeps its original size.
                int temp = texts[i].fontSize;
                // The match on "ARIAL" is case-sensitive, and every font whose name lacks it
                // becomes the Bureau font.
                texts[i].font = texts[i].font.name.Contains("ARIAL") ? ((AbstractHComponentDescriptor)this.ComponentDescriptor).staticArialFont : ((AbstractHComponentDescriptor)this.ComponentDescriptor).staticBureauFont;
                texts[i].fontSize = temp;
                // Only text that is exactly pure white becomes whiteText; other colors are left
                // unchanged.
                if (texts[i].color == Color.white)
                    texts[i].color = whiteText;               
            }
        }
    }
}
