/*
 * Animates a ripper. InitWithDependencies fetches IRipper and its descriptor. Each OnUpdate copies
 * the lift and tilt rotations onto the angle transforms first, so the lift and tilt cylinders then
 * aim at the links in their moved positions.
 */
using VehicleDynamics;

namespace TellaDor.Vehicles
{
    public class RipperAnimationHandler : MachineryAnimationHandler
    {
        private IRipper riperController;
        private RipperDescriptor descriptor;

        public override void InitWithDependencies(IContainer container)
        {
            riperController = container.GetVehicleComponent<IRipper>();
            descriptor = container.GetVehicleComponent<RipperDescriptor>();
        }

        public override void OnUpdate()
        {
            RotateMainAxes();
            UpdateCylinder(descriptor.liftCylinder);
            UpdateCylinder(descriptor.tiltCylinder);
        }

        private void RotateMainAxes()
        {
            descriptor.liftAngle.localRotation = riperController.LiftLocalRotation;
            descriptor.tiltAngle.localRotation = riperController.TiltLocalRotation;
        }
    }
}
