/*
 * Each frame, Update sets the handlebar's local y rotation to the steer input times maxAngle and
 * keeps its local x and z angles.
 */
using TellaDor.Vehicles;
using UnityEngine;
using UnityEngine.Assertions;

namespace VehicleDynamics
{
    public class HandlebarHandler : IUserVehicleBehaviourDeprecated
    {
        private IVehicleInput input;
        private Transform handlerbarTransform;
        private float maxAngle;

        public HandlebarHandler(IVehicleInput input, HandlebarDescriptor descriptor)
        {
            Assert.IsNotNull(input);
            Assert.IsNotNull(descriptor);
            this.input = input;
            this.handlerbarTransform = descriptor.handlebar;
            this.maxAngle = descriptor.maxAngle;
        }

        public void Update()
        {
            var steer = input.Steer();
            // For example, a steer of 0.5 with maxAngle 40 gives 20 degrees.
            var steerAngle = steer * maxAngle;
            var eulerAngles = handlerbarTransform.localRotation.eulerAngles;
            // Only y is replaced, so any tilt set on x or z in the scene is kept.
            handlerbarTransform.localRotation = Quaternion.Euler(eulerAngles.x, steerAngle, eulerAngles.z);
        }

        public void OnFixedUpdate()
        {
        }
    }
}
