/*
 * Switches a vehicle's differential between its original gear ratio (rabbit) and that ratio
 * multiplied by a serialized factor (turtle). OnModeChanged is raised only when the mode actually
 * changes. SetVehiclePhysics must run first, because it captures the base ratio and resets the
 * mode to rabbit.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
	public class RabbitTurtleController : MonoBehaviour, IRabbitTurtleController, IVehiclePhysicsReliant
	{
		[SerializeField]
		private float turtleRatioModifier = 2;
		private float rabbitDifferentRatio;
		private bool isTurtle;
		private VPVehicleController vehicleController;

		#region IRabbitTurtleController implementation

		public event Action OnModeChanged;

		public bool IsTurtle 
		{
			get
			{
				return isTurtle;
			}
		}

		public bool IsRabbit
		{
			get 
			{ 
				return !isTurtle; 
			}
		}

		#endregion
		#region IVehiclePhysicsReliant implementation

		public void SetVehiclePhysics (VehicleBase vehiclebase)
		{
			vehicleController = (VPVehicleController) vehiclebase;
			Assert.IsTrue(vehiclebase is VPVehicleController);
			// Captured once, and the turtle ratio is derived from it; with the default modifier 2,
			// a base ratio of 3.5 gives 7.
			rabbitDifferentRatio = vehicleController.differential.gearRatio;
			isTurtle = false;
		}

		#endregion

		public void SetRabbitMode()
		{
			var prevState = isTurtle;
			isTurtle = false;
			vehicleController.differential.gearRatio = rabbitDifferentRatio;
			// prevState is true only if the previous mode was turtle, so the event fires only on a
			// real switch, although the ratio is rewritten on every call.
			if(prevState && OnModeChanged != null)
				OnModeChanged();
		}

		public void SetTurtleMode()
		{
			var prevState = IsRabbit;
			isTurtle = true;
			vehicleController.differential.gearRatio = rabbitDifferentRatio * turtleRatioModifier;
			if(prevState && OnModeChanged != null)
				OnModeChanged();
		}

		public void ToggleMode()
		{
			if(IsTurtle)
				SetRabbitMode();
			else
				SetTurtleMode();
		}
	}
}
