// The user's motorcycle: a motor vehicle whose 3D model follows the rider's lean, the handlebar, the wheels and the suspension.
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.Vehicles
{
    public class UserVehicleMotorcycle : UserVehicleMotor
    {
        public BodyLeanHandler bodyLeanHandler;

        protected override void InitUserVehicleBehaviours()
        {
            base.InitUserVehicleBehaviours();

            var bodyLeanDescriptor = model3D.GetComponent<BodyLeanDescriptor>();
            var lean = dynamics.GetInteriorComponent<IMotorcycleLean>();
            if (bodyLeanDescriptor != null && lean != null)
            {
                bodyLeanHandler = new BodyLeanHandler(lean, bodyLeanDescriptor, dynamics.GetInteriorComponent<IFallOff>());
                AddUserVehicleBehaviour(bodyLeanHandler);
            }

            var handlebarDescriptor = model3D.GetComponent<HandlebarDescriptor>();
            if (handlebarDescriptor != null)
                AddUserVehicleBehaviour(new HandlebarHandler(dynamics.GetInteriorComponent<IVehicleInput>(), handlebarDescriptor));

            var wheelsDescriptor = model3D.GetComponent<WheelsDescriptor>();
            if (wheelsDescriptor != null)
                AddUserVehicleBehaviour(new MotorcycleWheelHandler(dynamics.Wheels, wheelsDescriptor));

            var motorbikeWheelDescriptor = model3D.GetComponent<MotorbikeWheelDescriptor>();
            var suspensionDescriptor = model3D.GetComponent<AnimationSuspensionDescriptor>();
            if (motorbikeWheelDescriptor != null && suspensionDescriptor != null)
                AddUserVehicleBehaviour(new AnimationSuspensionHandler(dynamics.Wheels, motorbikeWheelDescriptor, suspensionDescriptor, BreakdownController));
        }
    }
}
