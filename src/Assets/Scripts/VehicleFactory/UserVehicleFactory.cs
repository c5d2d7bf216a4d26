// Factory of what belongs to the user's whole set of vehicles (its external camera pivots).
using UnityEngine;
using Zenject;

namespace VehicleFactory
{
	public class UserVehicleFactory : BasePieceFactory
	{
		readonly UserVehiclePieceCollection pieces;

		public UserVehicleFactory(UserVehiclePieceCollection pieces, DiContainer container) : base(pieces, container)
		{
			this.pieces = pieces;
		}

		public GameObject IntantiateExternalCameraPivots() => Spawn<GameObject>(pieces.externalCameraPivotsPrefab);
	}
}
