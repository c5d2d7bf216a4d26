// Stand-in for Unity (UnityEngine.UI): the UI components, holders of their values that raise their events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A drawable UI element. Nothing is drawn; the colour and the faded alpha are held.</summary>
    public abstract class Graphic : UIBehaviour
    {
        private Color m_Color = Color.white;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get; set; } = true;

        /// <summary>The alpha the last CrossFadeAlpha went to (the fade completes at once: nothing is drawn).</summary>
        public float crossFadeAlpha { get; private set; } = 1f;

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => crossFadeAlpha = alpha;

        public virtual void SetNativeSize() { }

        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        // A new Text uses the built-in Arial font at size 14, as in Unity.
        private static Font s_DefaultFont;

        private string m_Text = string.Empty;
        private Font m_Font;

        public Font font { get => m_Font ??= s_DefaultFont ??= new Font("Arial"); set => m_Font = value; }
        public int fontSize { get; set; } = 14;

        public virtual string text { get => m_Text; set => m_Text = value ?? string.Empty; }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        /// <summary>Sizes the rect transform to the sprite's pixel size.</summary>
        public override void SetNativeSize()
        {
            if (sprite == null || rectTransform == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = sprite.rect.size;
        }
    }

    public class RawImage : MaskableGraphic { }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
    }

    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public struct Navigation
    {
        [Flags]
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
    }

    /// <summary>A UI element that can be selected and pressed; it tracks its selection state and moves the selection along its navigation.</summary>
    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

        private bool m_Interactable = true;
        private bool isPointerInside;
        private bool isPointerDown;
        private bool hasSelection;

        public Transition transition { get; set; } = Transition.ColorTint;
        public SpriteState spriteState { get; set; }

        // Unity's default tints: white, 96% when highlighted, 78% when pressed, 78% at half alpha when disabled.
        public ColorBlock colors { get; set; } = new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
            pressedColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 1f),
            disabledColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 0.5019608f),
            colorMultiplier = 1f,
        };
        public Navigation navigation { get; set; } = new Navigation { mode = Navigation.Mode.Automatic };
        public Graphic targetGraphic { get; set; }
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }

        public bool interactable
        {
            get => m_Interactable;
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
                EvaluateAndTransitionToSelectionState();
            }
        }

        /// <summary>Interactable when set so and no CanvasGroup above forbids it.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            if (gameObject == null) return true;
            foreach (var group in GetComponentsInParent<CanvasGroup>())
                if (!group.interactable) return false;
            return true;
        }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (isPointerDown) return SelectionState.Pressed;
                if (hasSelection) return SelectionState.Selected;
                if (isPointerInside) return SelectionState.Highlighted;
                return SelectionState.Normal;
            }
        }

        private void EvaluateAndTransitionToSelectionState() => DoStateTransition(currentSelectionState, false);

        protected virtual void DoStateTransition(SelectionState state, bool instant) { }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        // Only explicit links are followed: the automatic modes would need the drawn layout.
        private Selectable Neighbour(MoveDirection direction)
        {
            if (navigation.mode != Navigation.Mode.Explicit) return null;
            switch (direction)
            {
                case MoveDirection.Left: return navigation.selectOnLeft;
                case MoveDirection.Right: return navigation.selectOnRight;
                case MoveDirection.Up: return navigation.selectOnUp;
                case MoveDirection.Down: return navigation.selectOnDown;
                default: return null;
            }
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable next = Neighbour(eventData.moveDir);
            if (next != null && next.IsActive())
            {
                eventData.selectedObject = next.gameObject;
                eventData.Use();
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && navigation.mode != Navigation.Mode.None) Select();
            isPointerDown = true;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = false;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            isPointerInside = true;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            isPointerInside = false;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            hasSelection = true;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            hasSelection = false;
            EvaluateAndTransitionToSelectionState();
        }
    }

    /// <summary>A button: a click or a submit, when active and interactable, raises onClick.</summary>
    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        private void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    /// <summary>A toggle: setting isOn to a new value raises onValueChanged; in a group, turning one on turns the others off.</summary>
    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        private bool m_IsOn;
        private ToggleGroup m_Group;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public Graphic graphic { get; set; }

        public bool isOn { get => m_IsOn; set => Set(value, true); }

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                m_Group?.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null)
                {
                    m_Group.RegisterToggle(this);
                    if (m_IsOn) m_Group.NotifyToggleOn(this);
                }
            }
        }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_IsOn) m_Group.NotifyToggleOn(this, sendCallback);
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        // a group that forbids switching off keeps its last toggle on
        private void InternalToggle()
        {
            if (!IsActive() || !IsInteractable()) return;
            if (m_IsOn && m_Group != null && !m_Group.allowSwitchOff && !m_Group.AnyOtherToggleOn(this)) return;
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData) => InternalToggle();
    }

    /// <summary>Keeps at most one of its toggles on.</summary>
    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!toggles.Contains(toggle)) toggles.Add(toggle);
        }

        internal void UnregisterToggle(Toggle toggle) => toggles.Remove(toggle);

        internal bool AnyOtherToggleOn(Toggle toggle) => toggles.Exists(t => t != toggle && t.isOn);

        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (var other in toggles.ToArray())
            {
                if (other == toggle) continue;
                if (sendCallback) other.isOn = false;
                else other.SetIsOnWithoutNotify(false);
            }
        }
    }

    /// <summary>A slider: value is clamped to [minValue, maxValue] and raises onValueChanged when it changes.</summary>
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        private float m_MinValue;
        private float m_MaxValue = 1f;
        private float m_Value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, true); } }

        public virtual float value { get => m_Value; set => Set(value, true); }

        public float normalizedValue
        {
            get => m_MinValue == m_MaxValue ? 0f : Math.Clamp((value - m_MinValue) / (m_MaxValue - m_MinValue), 0f, 1f);
            set => this.value = m_MinValue + (m_MaxValue - m_MinValue) * Math.Clamp(value, 0f, 1f);
        }

        private void Set(float input, bool sendCallback)
        {
            float low = Math.Min(m_MinValue, m_MaxValue), high = Math.Max(m_MinValue, m_MaxValue);
            float next = Math.Clamp(input, low, high);
            if (m_Value == next) return;
            m_Value = next;
            if (sendCallback) onValueChanged.Invoke(next);
        }
    }

    /// <summary>A scrollbar: value and size are held in [0, 1]; a change of value raises onValueChanged.</summary>
    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        private float m_Value;
        private float m_Size = 0.2f;

        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();

        public float size { get => m_Size; set => m_Size = Math.Clamp(value, 0f, 1f); }

        public float value
        {
            get => m_Value;
            set
            {
                float next = Math.Clamp(value, 0f, 1f);
                if (m_Value == next) return;
                m_Value = next;
                onValueChanged.Invoke(next);
            }
        }
    }

    /// <summary>A text input field: holds its text and shows it in its text component.</summary>
    public class InputField : Selectable
    {
        private string m_Text = string.Empty;

        public Text textComponent { get; set; }

        public string text
        {
            get => m_Text;
            set
            {
                m_Text = value ?? string.Empty;
                if (textComponent != null) textComponent.text = m_Text;
            }
        }
    }

    /// <summary>A dropdown: holds its options; setting value to a new index shows that option in the caption and raises onValueChanged.</summary>
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        private int m_Value;

        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public Text captionText { get; set; }

        public int value
        {
            get => m_Value;
            set
            {
                int next = options.Count == 0 ? 0 : Math.Clamp(value, 0, options.Count - 1);
                if (m_Value == next) return;
                m_Value = next;
                if (captionText != null) captionText.text = options.Count == 0 ? string.Empty : options[m_Value].text ?? string.Empty;
                onValueChanged.Invoke(m_Value);
            }
        }
    }

    /// <summary>A scroll view: holds its content and its normalized scroll position (x horizontal, y vertical).</summary>
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
        public Vector2 normalizedPosition { get; set; }

        public float verticalNormalizedPosition
        {
            get => normalizedPosition.y;
            set => normalizedPosition = new Vector2(normalizedPosition.x, value);
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        /// <summary>Nothing is drawn, so there are no sizes to compute; these record that a layout pass was asked for.</summary>
        public int layoutPasses { get; private set; }

        public virtual void CalculateLayoutInputHorizontal() => layoutPasses++;
        public virtual void CalculateLayoutInputVertical() => layoutPasses++;
        public virtual void SetLayoutHorizontal() => layoutPasses++;
        public virtual void SetLayoutVertical() => layoutPasses++;
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class LayoutElement : UIBehaviour
    {
        public virtual bool ignoreLayout { get; set; }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }

        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; }
        public ScreenMatchMode screenMatchMode { get; set; }
        public float matchWidthOrHeight { get; set; }
    }

    public class GraphicRaycaster : UIBehaviour
    {
        public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }

        public bool ignoreReversedGraphics { get; set; } = true;
        public BlockingObjects blockingObjects { get; set; }
    }
}
