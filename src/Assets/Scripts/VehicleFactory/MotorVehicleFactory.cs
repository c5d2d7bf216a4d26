// Factory of the user's motor vehicle: the common pieces plus fuel tank, perception, windshield, camera pivot and gadgets.
using Perception;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace VehicleFactory
{
	public class MotorVehicleFactory : VehicleFactory
	{
		readonly MotorVehiclePieceCollection pieces;

		public MotorVehicleFactory(MotorVehiclePieceCollection pieces, ParsedSettings parsedSettings, SerializedSettings serializedSettings, DiContainer container)
			: base(pieces, parsedSettings, serializedSettings, container)
		{
			this.pieces = pieces;
		}

		public GameObject InstantiateFuelTank() => Spawn<GameObject>(pieces.fuelTankPrefab);

		public VehiclePerceptionController InstantiatePerception() => Spawn<VehiclePerceptionController>(pieces.perceptionPrefab);

		public WindshieldManager InstantiateWindshield() => Spawn<WindshieldManager>(pieces.windshieldPrefab);

		// The instructor's vehicle is driven from its own camera pivot when the collection has one.
		public GameObject InstantiateCameraPivot()
		{
			if (IsPIVehicle && pieces.piDrivingCameraPivotPrefab != null &&
				pieces.piDrivingCameraPivotPrefab.instantiateFrom != VehiclePiece.InstantiateFrom.None)
				return Spawn<GameObject>(pieces.piDrivingCameraPivotPrefab);
			return Spawn<GameObject>(pieces.cameraPivotPrefab);
		}

		public GameObject InstantiateRearviewPivots() => Spawn<GameObject>(pieces.rearviewPivotsPrefab);

		public Fork InstantiateFork() => Spawn<Fork>(pieces.gadget0Prefab);

		public GameObject InstantiateFrontContainer() => Spawn<GameObject>(pieces.gadget0Prefab);

		public GameObject InstantiateBackContainer() => Spawn<GameObject>(pieces.gadget1Prefab);
	}
}
