/*
 * Validates the simulator through the SimFleet service and turns the outcome into FSM events. On
 * entering the state it subscribes three result handlers and starts a synchronous validation. Each
 * handler unsubscribes itself, and on success it sets its own flag and calls TryValidate.
 * TryValidate publishes a SimulatorInfo and raises eventContinue only after the hardware ID,
 * serial number and check-sim results have all succeeded. A failed result, or an exception from
 * the validation call, instead stores a PopUpData in the FSM variable named by
 * storeInteropResultsIn and raises eventError.
 */
using System;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using UnityEngine;
using TellaDor.Log;
using TellaDor.Services;
using TellaDor.HUD;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("JALTALOR SimFleet")]
	public class CheckSimAction : SimFleetFsmStateAction 
	{
        #region Private Vars

        private readonly string logTag = typeof(CheckSimAction).ToString();

        #endregion //Private Vars

        [UIHint(UIHint.Variable)]
        public FsmEvent eventContinue;
        [UIHint(UIHint.Variable)]
        public FsmEvent eventError;
        public FsmObject storeSimulatorInfo;
        [Tooltip("Variable with the result to view in the popup")]
        public FsmObject storeInteropResultsIn;

        #region Private Vars
        
        /// <summary>
        /// Each flag records one successful callback, and TryValidate needs all three, so the
        /// results may arrive in any order.
        /// </summary>
        private bool hwidValidated = false;
        private bool serialnumberValidated = false;
        private bool checksimValidated = false;

        #endregion //Private Vars

        #region Public Methods
        public override void ExecuteSimFleetOperation()
		{
			logger.Log(logTag, "Executing SimFleet Operation: CheckSim");
			// Create events subscriptions
	        SimFleetService.OnHWIdResult += HandleHWIDResult;
	        SimFleetService.OnSerialNumberResult += HandleSerialNumberResult;
	        SimFleetService.OnCheckSimResult += HandleCheckSimResult;

	        try
	        {
		        SimFleetService.SynchronousValidateSystem();

	        }
	        catch (Exception e)
	        {
		        logger.LogWarning(logTag, e.Message);
				PopUpData _popupdata = ScriptableObject.CreateInstance<PopUpData> ();
				// The exception popup always gets the fixed title "ERROR: 32.5", formatted from
				// the two literals.
				_popupdata.title = string.Format("ERROR: {0}.{1}", 32, 5);
				_popupdata.message = e.Message;
				// The popup is written to the FSM variable looked up by storeInteropResultsIn's
				// name, not to the field itself.
				Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = _popupdata;
				Fsm.Event(eventError);
	        }
		}

        #endregion //Public Methods
		#region Private Methods
		private void HandleHWIDResult(WSResult result)
        {
			// Unsubscribing first means no later result of this kind from the service reaches this
			// action.
			SimFleetService.OnHWIdResult -= HandleHWIDResult;

			// The hardware ID and serial number handlers fail on GetHasToInterrupt, while the
			// check-sim handler fails on IsError.
			if (result.GetHasToInterrupt()) {
				logger.LogError (logTag, "Operation HandleHWIDResult failed");
				logger.Log (logTag, "Raise " + eventError.Name);
				PopUpData _popupdata = ScriptableObject.CreateInstance<PopUpData> ();
				// The title joins the group and return codes, so group 3 with return code 12 gives
				// "ERROR: 3.12".
				_popupdata.title = "ERROR: " + result.GetGroupErrorCode() +  "." + result.GetReturnCode();
				_popupdata.message = result.GetResultMessage();
				Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = _popupdata;
				Fsm.Event(eventError);
			} else {
				hwidValidated = true;
				TryValidate ();
			}
		}

		private void HandleSerialNumberResult(WSResult result)
        {
			SimFleetService.OnSerialNumberResult -= HandleSerialNumberResult;

			if (result.GetHasToInterrupt()) {
				logger.LogError (logTag, "Operation HandleSerialNumberResult failed");
                logger.Log(logTag, "Raise " + eventError.Name);
				PopUpData _popupdata = ScriptableObject.CreateInstance<PopUpData> ();
				_popupdata.title = "ERROR: " + result.GetGroupErrorCode() +  "." + result.GetReturnCode();
				_popupdata.message = result.GetResultMessage();
				Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = _popupdata;
				Fsm.Event(eventError);
			} else {
				serialnumberValidated = true;
				TryValidate ();
			}
		}

		private void HandleCheckSimResult(WSResult result)
        {
			SimFleetService.OnCheckSimResult -= HandleCheckSimResult;

			if (result.IsError ()) {
				logger.LogError (logTag, "Operation HandleCheckSimResult failed");
                logger.Log(logTag, "Raise " + eventError.Name);
				PopUpData _popupdata = ScriptableObject.CreateInstance<PopUpData> ();
				_popupdata.title = "ERROR: " + result.GetGroupErrorCode() +  "." + result.GetReturnCode();
				_popupdata.message = result.GetResultMessage();
				Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = _popupdata;
				Fsm.Event(eventError);
			} else {
				checksimValidated = true;
				TryValidate ();
			}
		}

		private void TryValidate()
        {
			// Each successful handler calls this, so the body runs only on the call that sees the
			// third flag set.
			if (hwidValidated && serialnumberValidated && checksimValidated) {
				SimulatorInfo _simulatorInfo = ScriptableObject.CreateInstance<SimulatorInfo> ();
				_simulatorInfo.HWID = SimFleetService.HWID;
				_simulatorInfo.SerialNumber = SimFleetService.SerialNumber;
				_simulatorInfo.IP = SimFleetService.IP;

				// The info is shared through ContextService and also stored in the
				// storeSimulatorInfo FSM variable.
				ContextService.CurrentSimulatorInfo = _simulatorInfo;
				storeSimulatorInfo.Value = _simulatorInfo;
				logger.Log(logTag, "Operation ValidateAction successfull");
                logger.Log(logTag, "Raise " + eventContinue.Name);

                // LOGGER
                logger.HWID = _simulatorInfo.HWID;
                logger.CloseLogger();

				// Raise conditional
				Fsm.Event(eventContinue);
			}
		}
        #endregion // Private Methods
    }
}
