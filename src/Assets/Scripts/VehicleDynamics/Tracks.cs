/*
 * Sends integer left and right track inputs to a TrackVehicleController, forcing both to 0 while
 * the engine is not working. SetVehicle must run before either setter, since both use the
 * controller and the engine it stores.
 */
using UnityEngine.Assertions;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
	public class Tracks: IVehicleReliant, ITracks
	{
		private TrackVehicleController trackVehicleController;
		private IEngine engine;
		#region ITracks implementation

		public int LeftTrack
		{ 
			get;
			private set;
		}

		public int RightTrack
		{ 
			get;
			private set;
		}

		public void SetLeftTrackInput (int input)
		{
			// The stored value matches what was sent, so LeftTrack reads 0 when the engine is off.
			LeftTrack = IsOn()? input: 0;
			trackVehicleController.leftTrackInput = LeftTrack;
		}

		public void SetRightTrackInput (int input)
		{
			RightTrack = IsOn()? input: 0;
			trackVehicleController.rightTrackInput = RightTrack;
		}

		private bool IsOn()
		{
			return  engine.IsWorking();
		}

		#endregion

		#region IVehicleReliant implementation

		public void SetVehicle (Vehicle vehicle)
		{
			// The assertion reports a wrong controller type, and the cast below would throw for
			// one anyway.
			Assert.IsTrue(vehicle.VehicleBase is TrackVehicleController);
			trackVehicleController = (TrackVehicleController) vehicle.VehicleBase;
			engine = vehicle.GetInteriorComponent<IEngine>();
		}

		#endregion
	}
}
