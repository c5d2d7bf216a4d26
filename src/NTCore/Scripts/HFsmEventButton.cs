using HutongGames.PlayMaker;
using UnityEngine;

// The project's HUD button that drives a PlayMaker FSM: on click it hands its data to the FSM (SendData) and sends
// the FSM its event; its labels are set when it starts (SetValues).
namespace TellaDor.HUD
{
    public abstract class HFsmEventButton : HSelectionButton
    {
        public PlayMakerFSM playMakerFsm;
        public string fsmEventName;

        protected abstract void SetValues();

        protected virtual void SendData(PlayMakerFSM playMakerFsm) { }

        protected virtual void Start()
        {
            SetValues();
        }

        public override void ProcessOnClick()
        {
            SendData(playMakerFsm);
            if (playMakerFsm != null && !string.IsNullOrEmpty(fsmEventName))
                playMakerFsm.SendEvent(fsmEventName);
        }

        public override void ApplyData(object data) { }

        public override void RefreshData(object data) { }
    }
}
