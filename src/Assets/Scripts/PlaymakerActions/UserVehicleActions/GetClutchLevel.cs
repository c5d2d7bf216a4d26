using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using UnityEngine;
using TellaDor.Services;
using Zenject;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("User Vehicle")]
	[Tooltip("Gets clutch pression level and store it in a Float Variable")]
	public class GetClutchLevel : FsmStateAction
	{
		#region Private Vars
		private IDataBusService busService;
		#endregion // Private Vars

		public FsmFloat ClutchLevel;
		[Tooltip("Repeat every frame.")]
		public bool everyFrame;

		#region Dependency Injection	
		// The method with the Inject attribute is resolved from context by Zenject framework 
		[Inject]
		public void PostInject(IDataBusService busService) 
		{
			this.busService = busService;
		}
		#endregion // Dependency Injection

		#region Public Mehtods
		// Code that runs on entering the state.
		public override void OnEnter()
		{
			DoGetClutchLevel ();

			if (!everyFrame)
			{
				Finish ();
			}
		}

		// Code that runs every frame.
		public override void OnUpdate()
		{
			DoGetClutchLevel ();
		}
		#endregion // Public Methods

		#region Private Methods
		/// <summary>
		/// Gets clutch level and store it on the FsmVariable
		/// </summary>
		private void DoGetClutchLevel()
		{
			if( ObjectUtil.IsNotNull(busService) && busService.IsServiceReady) {
				ClutchLevel.Value = busService.Read<float>(DataBusKey.ClutchPedal);
			}
		}
	    #endregion //Private Methods
	}
}
