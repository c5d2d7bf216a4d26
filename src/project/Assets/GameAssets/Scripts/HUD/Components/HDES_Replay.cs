using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The project's HUD descriptor HDES_Replay: the Inspector-filled references of the replay bar (HCOM_Replay): the
// play and pause buttons, the time slider and the time text; and the two widgets it uses.
namespace TellaDor.HUD
{
    public class HDES_Replay : AbstractHComponentDescriptor
    {
        public ReplayButton playButton;
        public ReplayButton pauseButton;
        public ReplaySlider slider;
        public Text replayTime;
    }

    // A button that raises OnClickButton when clicked.
    public class ReplayButton : Button
    {
        public event Action OnClickButton;

        private void Awake()
        {
            onClick.AddListener(RaiseClick);
        }

        private void RaiseClick()
        {
            if (OnClickButton != null)
                OnClickButton();
        }
    }

    // The replay's time slider: OnClick when the user presses it (the replay pauses while it is dragged) and
    // OnChangeValue when the user releases it at a new value (the replay jumps there). Values set from code, as the
    // replay advances, raise neither.
    public class ReplaySlider : Slider
    {
        public event Action OnClick;
        public event Action OnChangeValue;

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (OnClick != null)
                OnClick();
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            if (OnChangeValue != null)
                OnChangeValue();
        }
    }
}
