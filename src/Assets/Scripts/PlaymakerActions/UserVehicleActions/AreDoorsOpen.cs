/*
 * Reports in DoorsOpen whether the user vehicle or its trailers have open doors. The door
 * collections are cached once the vehicle service signals that the vehicle is ready; until then
 * both are null and the result is false. With everyFrame off the value is computed once on enter,
 * otherwise it is refreshed on every update.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using TellaDor.Services;
using Zenject;
using VehicleDynamics;
using System.Linq;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("User Vehicle")]
	[Tooltip("Check if truck-bus-minibus doors are open or not")]
	public class AreDoorsOpen : FsmStateAction
	{
		#region Private Vars
		private IVehicleService vehicleService;
		private IVehicle mainVehicle;
		private IDoorCollection doorsOfMainVehicle;
		private IDoorCollection[] doorsInTrailers;
		#endregion // Private Vars

		public FsmBool DoorsOpen;
		[Tooltip("Repeat every frame.")]
		public bool everyFrame;

		#region Dependency Injection 
		// The method with the Inject attribute is resolved from context by Zenject framework 
		[Inject]
		public void PostInject(IVehicleService vehicleService)
		{
			this.vehicleService = vehicleService;
			vehicleService.SubscribeVehicleReady(OnVehicleReady);
		}

		private void OnVehicleReady()
		{
			mainVehicle = vehicleService.MainVehicle.Dynamics;
			doorsOfMainVehicle = mainVehicle.GetInteriorComponent<IDoorCollection>();
			// Trailers whose dynamics have no door collection are dropped, so the later Any call
			// never sees a null entry.
			doorsInTrailers = vehicleService.Trailers.Select(t => t.Dynamics.GetInteriorComponent<IDoorCollection>()).Where(doors => doors != null).ToArray(); 
		}
		#endregion // Dependency Injection

		#region Public Methods
		// Code that runs on entering the state.
		public override void OnEnter()
		{
			base.OnEnter();

			DoGetDoors();

			if (!everyFrame)
			{
				Finish();
			}
		}

		// Code that runs every frame.
		public override void OnUpdate()
		{
			DoGetDoors();
		}
		#endregion // Public Methods

		#region Private Methods
		private void DoGetDoors()
		{
			// The result is true when the main door is open, or when the vehicle has more than one
			// door state and its secondary doors are open, or when any trailer reports all of its
			// doors open.
			DoorsOpen.Value 
				= (doorsOfMainVehicle != null && (doorsOfMainVehicle.IsMainDoorOpen() || (doorsOfMainVehicle.DoorsState.Count() > 1 && doorsOfMainVehicle.IsSecondaryDoorsOpen()))) 
				|| (doorsInTrailers != null && doorsInTrailers.Any(doors => doors.AreAllDoorsOpen()));
		}
		#endregion //Private Methods
	}
}
