/*
 * Runs a synchronous system check on entering the state and chooses the next FSM event from its
 * return code. Zenject supplies the configuration through PostInject and the ErrorResolver through
 * the injected field, and both are passed to a SystemCheckWS. A return code above 1 stores an
 * error popup and raises eventError. Any other code leads to eventContinue, if it is set, followed
 * by Finish.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using UnityEngine;
using TellaDor.Log;
using TellaDor.HUD;
using TellaDor.Facade;
using Zenject;
using TellaDor.Configuration;
using TellaDor.Exceptions;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("JALTALOR SystemCheck")]
	public class SystemCheckAction : FsmStateAction
	{
		[UIHint(UIHint.Variable)]
		public FsmEvent eventContinue;
		[UIHint(UIHint.Variable)]
		public FsmEvent eventError;
		[Tooltip("Variable with the result to view in the popup")]
		public FsmObject storeInteropResultsIn;
	    
	    protected IExtendedLogger logger = LogManager.Instance.GetLogger();
	    private readonly string logTag = typeof(SystemCheckAction).ToString();

		#region Private Vars
		private TellaDor.Configuration.IConfiguration configuration;
	    #endregion
	    #region Dependency Injection

	    // The method with the Inject attribute is resolved from context by Zenject framework 
	    [Inject] ErrorResolver errorresolver;

		[Inject]
		public void PostInject(TellaDor.Configuration.IConfiguration configuration) 
		{
			this.configuration = configuration;
		}

		#endregion // Dependency Injection

		#region Public Methods


		// Code that runs on entering the state.
		public override void OnEnter()
		{				
			base.OnEnter();

			ExecuteSystemCheckOperation();
		}	

		#endregion // Publuc Methods

		#region Private Methods	
		private void ExecuteSystemCheckOperation()
		{
	        
	        float startTime = Time.time;
	        logger.Log(logTag, ">>>>>>>>>Starts systemCheck<<<<<<<<<");
	       
	        WS wsSystemCheck = new SystemCheckWS(configuration, errorresolver);        
	        WSResult result = wsSystemCheck.SynchronousExecution();

	        // A return code of 0 or below counts as success. A code of exactly 1 is logged as an
	        // error but still falls through to eventContinue below.
	        if (result.GetReturnCode() > 0)
	        {
	            logger.LogError("SystemCheck.result:" + result.GetReturnCode() +
	                ", SystemCheck.message" + result.GetErrorMessage(), "ERROR de systemCheck ");
	            // Only codes above 1 stop the flow. After the popup and the optional error event,
	            // the method returns without raising eventContinue or calling Finish.
	            if (result.GetReturnCode() > 1)
	            {
	                logger.Log("SystemCheck: Wrong installation");
	                // LAUNCH ERROR POPUP
	                PopUpData _popupdata = ScriptableObject.CreateInstance<PopUpData>();
	                // The title joins the result message and the return code with a dot before it.
	                _popupdata.title = "ERROR: " + result.GetResultMessage() + "." + result.GetReturnCode();
	                _popupdata.message = result.GetResultMessage();
	                Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = _popupdata;
	                if (ObjectUtil.IsNotNull(eventError)) Fsm.Event(eventError);
	                return;
	            }
			} else {
				logger.Log(logTag, "Operation ValidateAction successfull");
				if ( eventContinue != null )
	                      {
					logger.Log(logTag, "Raise " + eventContinue.Name);
				 }
	        }
	        // The duration is the difference between Time.time now and the value captured at the
	        // start.
	        logger.Log(">>>>>>>>>Ends systemCheck (the process took " + ((Time.time) - startTime) + " seconds)");

			if(ObjectUtil.IsNotNull(eventContinue))Fsm.Event(eventContinue);

			Finish ();
		}
	    #endregion //Private Methods
	}
}
