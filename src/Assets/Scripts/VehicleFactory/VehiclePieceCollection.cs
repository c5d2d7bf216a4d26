/*
 * Serializable groups of VehiclePiece slots for each kind of vehicle, built on
 * GlobalPieceCollection. VehiclePieceCollection holds the parts shared by motor vehicles and
 * trailers, the motor and trailer subclasses add their own slots, and UserVehiclePieceCollection
 * carries only camera pivots.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace VehicleFactory
{
	public abstract class BaseVehiclePieceCollection : GlobalPieceCollection
	{
		public string name;
		public int id;
	}

	[Serializable]
	public class UserVehiclePieceCollection : BaseVehiclePieceCollection
	{
		public VehiclePiece externalCameraPivotsPrefab;
	}

	[Serializable]
	public abstract class VehiclePieceCollection : BaseVehiclePieceCollection
	{
		public VehiclePiece rootPrefab;
		public VehiclePiece physicsPrefab;
		public VehiclePiece model3DPrefab;
		public VehiclePiece cargoPrefab;
		public VehiclePiece behindJointPrefab;

		public VehiclePiece lightsPrefab;
	}

	[Serializable]
	public class MotorVehiclePieceCollection : VehiclePieceCollection
	{
		public VehiclePiece fuelTankPrefab;

		public VehiclePiece perceptionPrefab;
		public VehiclePiece cameraPivotPrefab;
		public VehiclePiece rearviewPivotsPrefab;
		/// <summary>
		/// FormerlySerializedAs lets data saved under the field name rainPrefab still load into
		/// this field.
		/// </summary>
		[FormerlySerializedAs("rainPrefab")] public VehiclePiece windshieldPrefab;
		public VehiclePiece piDrivingCameraPivotPrefab;
		public VehiclePiece gadget0Prefab;
		public VehiclePiece gadget1Prefab;
		
	}
	[Serializable]
	public class TrailerPieceCollection : VehiclePieceCollection
	{
		public VehiclePiece frontJointPrefab;
	}
}
