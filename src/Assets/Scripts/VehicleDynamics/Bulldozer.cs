/*
 * Forwards bulldozer idle and decelerator control values to a VPBulldozerController. Each setter
 * keeps the raw value in a read-only property and writes an integer form of it into the
 * controller's data bus on channel 0. SetVehiclePhysics must run before either setter, because
 * both dereference the stored controller. IsContraRotating is only stored here and is never sent
 * to the controller.
 */
using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace VehicleDynamics {
	public class Bulldozer: IBulldozer, IVehiclePhysicsReliant {
		private VPBulldozerController bulldozerController;

		#region IVehiclePhysicsReliant implementation

		public void SetVehiclePhysics (VehicleBase vehiclebase)
		{
			// The "as" cast yields null for any other VehicleBase subtype, and the assertion then
			// reports it.
			bulldozerController = vehiclebase as VPBulldozerController;
			Assert.IsNotNull <VPBulldozerController> (bulldozerController);
		}

		#endregion

		public bool IsContraRotating {
			get;
			set;
		}

		public float IdleControlInput {
			get;
			private set;
		}

		public void SetIdleControlInput (float input)
		{
			IdleControlInput = input;
			// The value is encoded by Utils.Float2ODBII with 10000 as its second argument, because
			// the data bus holds integers.
			bulldozerController.data.Set (0, (int)VPData.Ids.IdleControlInput, Utils.Float2ODBII (input, 10000));
		}

		public float DeceleratorControlInput {
			get;
			private set;
		}

		public void SetDeceleratorInput (float input)
		{
			DeceleratorControlInput = input;
			bulldozerController.data.Set (0, (int)VPData.Ids.DeceleratorInput, Utils.Float2ODBII (input, 10000));
		}
	}
}
