/*
 * Shows a popup after a real-time delay while the rear-view input map is off, and sends
 * spawnCompletedEvent when the vehicle service reports a finished spawn. OnEnter disables the map,
 * subscribes to the spawn event and starts the delay coroutine. OnExit unsubscribes and turns the
 * map back on. Closing the popup closes the top popup and finishes the action.
 */
using HutongGames.PlayMaker;
using System;
using System.Collections;
using UnityEngine;
using Zenject;
using TellaDor.Services;
using TellaDor.HUD;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK GUIService"), Obsolete("Hay que darle una vuelta. No spawnea. Refactor jdoe")]
    public class GUIServiceShowDelayedRespawnPopupAction : GUIFsmStateAction
    {
        public string popupPrefabNameID = "DefaultBlockPopupPrefab";
        public FsmFloat delayedTime;

        [Inject]
        private ISpawnPointService _spawnPointService;

        [Inject]
        private IVehicleService _vehicleService;

        [Inject]
        private IInputMapService _inputMapService;

        public string titleLocKey;
        public string descriptionLocKey;
        public bool showAcceptButton;
        [HutongGames.PlayMaker.Tooltip("Close at the time of the variable.")]
        public FsmFloat closeAtVar;

        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
        public FsmEvent spawnCompletedEvent;

        public override void OnEnter()
        {
            base.OnEnter();

            _inputMapService.SetMapEnabled("Rearviews", false);

            PopUpData _popupData = (PopUpData)ScriptableObject.CreateInstance(typeof(PopUpData));
            _popupData.title = titleLocKey;
            _popupData.message = descriptionLocKey;
            _popupData.closeAt = closeAtVar.Value;
            // Only the accept bit, 1, can be set here, so no cancel button is offered.
            _popupData.buttons = showAcceptButton ? 1 : 0;

            _vehicleService.OnCompletedSpawn += HandleOnCompletedSpawn;

            StartCoroutine(Show(delayedTime.Value, _popupData));
        }

        public override void OnExit()
        {
            _vehicleService.OnCompletedSpawn -= HandleOnCompletedSpawn;
            _inputMapService.SetMapEnabled("Rearviews", true);
        }

        private IEnumerator Show(float value, PopUpData popupData)
        {
            // WaitForSecondsRealtime ignores Time.timeScale, so with delayedTime at 2 the popup
            // appears after two seconds of wall time even while the game is paused.
            yield return new WaitForSecondsRealtime(value);
            guiService.ShowPopup(popupData, popupPrefabNameID, CloseFunction, POPUP_CLOSE_MODE.ALL);
        }

        private void HandleOnCompletedSpawn()
        {
            Fsm.Event(spawnCompletedEvent);
        }

        /// <summary>
        /// The accept case does nothing, so every close value takes the same path: close the last
        /// popup and finish.
        /// </summary>
        protected bool CloseFunction(string val)
        {
            switch (val)
            {
                case PopUpData.POPUP_ACCEPT:
              break;
            }
            guiService.CloseLastPopup();
            Finish();
            return false;
        }
    }
}
