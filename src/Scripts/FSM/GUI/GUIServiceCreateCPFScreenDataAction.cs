/*
 * Builds a CPF screen data object from inspector and FSM values and stores it in an FSM object
 * variable, where later actions can find it.
 */
using HutongGames.PlayMaker;
using TellaDor.HUD.DataObject;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{

    [ActionCategory("SMK GUIService")]
    public class GUIServiceCreateCPFScreenDataAction : GUIFsmStateAction
    {
        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.FsmString)]
        public FsmString EventCPFReadName;
        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.FsmString)]
        public FsmString CPFStringContainer;
        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.FsmObject)]
        public FsmObject PopupDataContainer;
        public bool IsStudent;

        public override void OnEnter()
        {
            // The data is a ScriptableObject, so it is created through CreateInstance and not
            // through a constructor.
            CPFScreenData _popupData = (CPFScreenData)ScriptableObject.CreateInstance(typeof(CPFScreenData));

            _popupData.CpfReadFsmEventName = EventCPFReadName.Value;
            // This stores the variable's Name, not its Value, so the receiving screen can find
            // that FSM string by name and write into it.
            _popupData.CpfStringContainer = CPFStringContainer.Name;
            _popupData.IsStudent = IsStudent;

            PopupDataContainer.Value = _popupData;
            Finish();
        }
    }
}
