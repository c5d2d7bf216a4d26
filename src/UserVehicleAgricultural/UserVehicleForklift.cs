/*
 * Forklift variant of the motor vehicle: it adds a fork as its gadget, links the dynamics' IFork
 * to the model's ForkliftDescriptor through an animation handler, and from the parsed settings
 * applies only the transmission.
 */
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;

namespace TellaDor.Vehicles
{
	[RequireComponent(typeof(MotorVehicle))]
	public class UserVehicleForklift : UserVehicleMotor
	{
		private Fork fork;

		public ForkliftAnimationHandler forkliftAnimationHandler;

		protected override void InstantiateGadgets(Transform p)
		{
			fork = motorVehicleFactory.InstantiateFork();
			// p is the physics transform, so the fork hangs under its parent, next to the physics
			// rather than inside it.
			TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p.parent, fork.transform);
		}

		protected override void InitUserVehicleBehaviours()
		{
			base.InitUserVehicleBehaviours();
			var forkliftDescriptor = Model3D.GetComponent<ForkliftDescriptor>();
			var ifork = Dynamics.GetInteriorComponent<IFork>();
			forkliftAnimationHandler = new ForkliftAnimationHandler(ifork, forkliftDescriptor);
			AddUserVehicleBehaviour(forkliftAnimationHandler);
		}

        protected override void ApplyParsedSettings()
        {
            // Replacing the base means skin, stalling, load, aids and embedded systems are not set
            // here.
            SetTransmission();
        }
	}
}
