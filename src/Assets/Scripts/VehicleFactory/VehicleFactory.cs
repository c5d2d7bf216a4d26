// Factory of one vehicle of the user's set (motor vehicle or trailer): root, physics, 3D model, cargo and lights from its pieces.
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace VehicleFactory
{
	public abstract class VehicleFactory : BasePieceFactory
	{
		readonly VehiclePieceCollection pieces;

		public ParsedSettings ParsedSettings { get; private set; }
		public SerializedSettings SerializedSettings { get; private set; }
		public int Id => ParsedSettings.id;

		protected VehicleFactory(VehiclePieceCollection pieces, ParsedSettings parsedSettings, SerializedSettings serializedSettings, DiContainer container)
			: base(pieces, container)
		{
			this.pieces = pieces;
			ParsedSettings = parsedSettings;
			SerializedSettings = serializedSettings;
		}

		public BaseUserVehicle InstantiateRoot() => Spawn<BaseUserVehicle>(pieces.rootPrefab);

		public VPPIntegration InstantiatePhysics() => Spawn<VPPIntegration>(pieces.physicsPrefab);

		public GameObject InstantiateGraphics() => Spawn<GameObject>(pieces.model3DPrefab);

		public GameObject InstantiateCargo() => Spawn<GameObject>(pieces.cargoPrefab);

		// Where the vehicle behind couples to this one (hitch, fifth wheel).
		public GameObject InstantiateBehindJoint() => Spawn<GameObject>(pieces.behindJointPrefab);

		public VehicleLightsDescriptor InstantiateLights() => Spawn<VehicleLightsDescriptor>(pieces.lightsPrefab);
	}
}
