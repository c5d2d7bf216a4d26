/*
 * Animates a wheel loader from IWheelLoader each frame. The steering, boom and bucket rotations
 * are set first, then the boom, bucket and optional steering cylinders are re-aimed and the
 * bellcrank is solved. Unlike the other handlers, its TriangleSolver is created with -1, and the
 * bellcrank's up hint is the negated up of the descriptor's own transform rather than of a joint
 * axis.
 */
using VehicleDynamics;

namespace TellaDor.Vehicles
{
    public class WheelLoaderAnimationHandler : MachineryAnimationHandler
    {
        private IWheelLoader wheelLoaderController;
        private WheelLoaderDescriptor descriptor;
        private TriangleSolver triangleSolver;

        public override void InitWithDependencies(IContainer container)
        {
            wheelLoaderController = container.GetVehicleComponent<IWheelLoader>();
            descriptor = container.GetVehicleComponent<WheelLoaderDescriptor>();
            triangleSolver = new TriangleSolver(-1);
        }

        public override void OnUpdate()
        {
            RotateMainAxes();
            UpdateCylinders();
            UpdateBellcrank(descriptor.bellcrank, triangleSolver, -descriptor.transform.up, 1f);
        }

        private void UpdateCylinders()
        {
            UpdateCylinder(descriptor.boomCylinder);
            UpdateCylinder(descriptor.bucketCylinder);
            // The steering cylinders are updated only when the descriptor flags that the model has
            // them.
            if (descriptor.hasSteeringCylinders)
            {
                UpdateCylinder(descriptor.rightSteeringCylinder);
                UpdateCylinder(descriptor.leftSteeringCylinder);
            }
        }

        private void RotateMainAxes()
        {
            descriptor.steeringAxis.localRotation = wheelLoaderController.SteeringLocalRotation;
            descriptor.boomAxis.localRotation = wheelLoaderController.BoomLocalRotation;
            descriptor.bucketAxis.localRotation = wheelLoaderController.BucketLocalRotation;
        }
    }
}
