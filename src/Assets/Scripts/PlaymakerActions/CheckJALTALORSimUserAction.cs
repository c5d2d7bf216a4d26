/*
 * Blocks one specific Windows account. On entering the state it lowercases the current user name
 * and, if that matches a fixed name, stores an error popup in ErrorMessage and raises
 * InvalidWindowsUserName; Finish runs in both cases.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using TellaDor;
using TellaDor.HUD;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("JALTALOR SimFleet")]
    public class CheckJALTALORSimUserAction : FsmStateAction
    {
        public FsmEvent InvalidWindowsUserName;
        public FsmObject ErrorMessage;

        public override void OnEnter()
        {
            base.OnEnter();
            // Lowercasing makes the comparison case-insensitive, so any capitalisation of the
            // account name matches.
            string _currentUser = System.Environment.UserName.ToLower();

            if (_currentUser == "smksim")
            {                        
                PopUpData _data = ScriptableObject.CreateInstance<PopUpData>();
                _data.title = "ERROR [8.25]";
                _data.message = "Texercise_aux_17_9";
                ErrorMessage.Value = _data;
                Fsm.Event(InvalidWindowsUserName);
            }

            Finish();
        }
    }
}
