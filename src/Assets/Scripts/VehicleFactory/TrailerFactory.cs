// Factory of one trailer of the user's set: the common pieces of a vehicle plus the joint where it couples to the vehicle ahead.
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace VehicleFactory
{
	public class TrailerFactory : VehicleFactory
	{
		readonly TrailerPieceCollection pieces;

		public TrailerFactory(TrailerPieceCollection pieces, ParsedSettings parsedSettings, SerializedSettings serializedSettings, DiContainer container)
			: base(pieces, parsedSettings, serializedSettings, container)
		{
			this.pieces = pieces;
		}

		// Where this trailer couples to the vehicle ahead (kingpin, drawbar eye).
		public GameObject InstantiateFrontJoint() => Spawn<GameObject>(pieces.frontJointPrefab);
	}
}
