/*
 * Stores the main vehicle's rigidbody speed in km/h in speedInKmPerHour, once on enter or every
 * frame when everyFrame is set.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using UnityEngine;
using Rewired;
using TellaDor.Services;
using Zenject;
using VehicleDynamics;
using VehiclePhysics.Logic;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("User Vehicle")]
	[Tooltip("Gets the Speed in kilometers per hour of the User Vehicle and store it in a Float Variable")]
	public class GetSpeed : FsmStateAction
	{
		#region Private Vars    
		private IVehicle query;
		#endregion // Private Vars

		public FsmFloat speedInKmPerHour;
		[Tooltip("Repeat every frame.")]
		public bool everyFrame;

		#region Dependency Injection
		// The method with the Inject attribute is resolved from context by Zenject framework 
		[Inject]
		public void PostInject(IVehicleService vehicleService)
		{        
	        // The vehicle reference is set only after the vehicle service reports that the vehicle
	        // is ready.
	        vehicleService.SubscribeVehicleReady(() => {
				query = vehicleService.MainVehicle.Dynamics;
	        });
		}
		#endregion // Dependency Injection

		#region Public Methods
		// Code that runs on entering the state.
		public override void OnEnter()
		{
			base.OnEnter();

			DoGetSpeed();

			if (!everyFrame)
			{
				Finish();
			}
		}

		// Code that runs every frame.
		public override void OnUpdate()
		{
			DoGetSpeed();
		}
		#endregion // Public Methods

		#region Private Methods
		void DoGetSpeed()
		{
			// Before the vehicle is ready the speed reads 0 rather than keeping an earlier value.
			this.speedInKmPerHour.Value = query != null ? query.VehicleRigidbody.SpeedInKilometersPerHour() : 0f;
		}
	    #endregion                //Private Methods
	}
}
