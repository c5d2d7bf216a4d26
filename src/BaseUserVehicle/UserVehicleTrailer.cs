// A trailer of the user's set: built from its factory like a motor vehicle (physics, cargo, 3D model), then coupled to the
// vehicle ahead: its front joint is brought onto the hitch of the vehicle ahead and held there by a joint that lets it turn.
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;

namespace TellaDor.Vehicles
{
	public class UserVehicleTrailer : BaseUserVehicle
	{
		private TrailerFactory trailerFactory;
		private BaseUserVehicle frontUserVehicle;
		private VehicleFactory.VehicleFactory frontFactory;
		private ConfigurableJoint coupling;

		public override void Create(Transform t, VehicleFactory.VehicleFactory myFactory, BaseUserVehicle frontUserVehicle = null, VehicleFactory.VehicleFactory frontFactory = null)
		{
			trailerFactory = (TrailerFactory)myFactory;
			this.frontUserVehicle = frontUserVehicle;
			this.frontFactory = frontFactory;
			parent = t;
			parsedSettings = trailerFactory.ParsedSettings;
			serializedSettings = trailerFactory.SerializedSettings;
			Id = trailerFactory.Id;
			SetVehicleFactory(trailerFactory);
			Create();
		}

		protected override void Instantiate()
		{
			SetRootAndCacheComponents(parent);
			InstantiatePhysics(transform);
			if (serializedSettings.CargoSettings.hasCargo) InstantiateCargo(vehiclePhysics.transform);
			InstantiateModel(vehiclePhysics.transform);
			Couple();
			SetActive(false);
		}

		// The trailer is placed so that its front joint meets the hitch of the vehicle ahead, and jointed there.
		private void Couple()
		{
			if (frontUserVehicle == null || frontFactory == null) return;
			var frontJoint = trailerFactory.InstantiateFrontJoint();
			var hitch = frontFactory.InstantiateBehindJoint();
			if (frontJoint == null || hitch == null) return;

			var frontPhysics = frontUserVehicle.Transform;
			frontJoint.transform.SetParent(vehiclePhysics.transform, false); // the pieces keep their places on their vehicles
			hitch.transform.SetParent(frontPhysics, false);

			Vector3 kingpinLocal = frontJoint.transform.localPosition;
			Vector3 hitchLocal = hitch.transform.localPosition;
			vehiclePhysics.transform.rotation = frontPhysics.rotation;
			vehiclePhysics.transform.position = frontPhysics.TransformPoint(hitchLocal) - vehiclePhysics.transform.rotation * kingpinLocal;

			coupling = vehiclePhysics.gameObject.AddComponent<ConfigurableJoint>();
			coupling.connectedBody = frontPhysics.GetComponent<Rigidbody>();
			coupling.autoConfigureConnectedAnchor = false;
			coupling.anchor = kingpinLocal;
			coupling.connectedAnchor = hitchLocal;
			coupling.xMotion = ConfigurableJointMotion.Locked;
			coupling.yMotion = ConfigurableJointMotion.Locked;
			coupling.zMotion = ConfigurableJointMotion.Locked;
			var fifthWheel = frontUserVehicle.GetComponentInChildren<FifthWheel>(true); // the tractor's fifth wheel switches the coupling
			if (fifthWheel != null) fifthWheel.SetCoupling(coupling);

			var frontDynamics = frontUserVehicle.Dynamics as Vehicle;
			if (frontDynamics != null) frontDynamics.SetVehicleBehind(dynamics);
		}

		protected override void InitUserVehicleBehaviours()
		{
			ResolvePropulsion();
			ResolveOtherDescriptors();
		}

		protected override void ApplyParsedSettings()
		{
			SetSkin();
			if (serializedSettings.CargoSettings.hasCargo) SetLoad();
			SetAids(hasAbs: true, hasAsr: false, hasEsp: false);
		}

		// The trailer moves with the vehicle ahead: placed where its coupling lets it be.
		public override void SetPosition(Vector3 position, Quaternion rotation)
		{
			if (coupling == null || coupling.connectedBody == null)
			{
				base.SetPosition(position, rotation);
				return;
			}
			var front = coupling.connectedBody.transform;
			Vector3 hitchWorld = front.TransformPoint(coupling.connectedAnchor);
			Vector3 placed = hitchWorld - front.rotation * coupling.anchor;
			vehiclePhysics.Reposition(placed, front.rotation); // a trailer's dynamics reposition only its cargo
			dynamics.Reposition(placed, front.rotation);
		}
	}
}
