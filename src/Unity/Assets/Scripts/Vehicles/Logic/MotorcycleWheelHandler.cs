/*
 * Spins a motorcycle's two visible wheels to match their physics wheel colliders. The constructor
 * resolves the physics indices of axle 0 and axle 1 once. Each Update then copies each collider's
 * angular position onto the wheel transform from the matching descriptor axle.
 */
using TellaDor.Vehicles;
using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class MotorcycleWheelHandler : IUserVehicleBehaviourDeprecated
    {
        private IWheels wheels;
        private WheelsDescriptor wheelsDescriptor;
        private int frontWheelIndex;
        private int rearWheelIndex;

        public MotorcycleWheelHandler(IWheels wheels, WheelsDescriptor descriptor)
        {
            Assert.IsNotNull(wheels);
            Assert.IsNotNull(descriptor);
            this.wheels = wheels;
            this.wheelsDescriptor = descriptor;
            // Axle 0 is used as the front wheel and axle 1 as the rear, so the descriptor needs at
            // least two axles, each with a uniqueWheel.
            this.frontWheelIndex = wheels.GetWheelIndex(0, VehicleBase.WheelPos.Default);
            this.rearWheelIndex = wheels.GetWheelIndex(1, VehicleBase.WheelPos.Default);
        }

        public void Update()
        {
            UpdateWheel(this.frontWheelIndex, this.wheelsDescriptor.axles[0].uniqueWheel.wheel);
            UpdateWheel(this.rearWheelIndex, this.wheelsDescriptor.axles[1].uniqueWheel.wheel);
        }

        private  void UpdateWheel(int index, Transform wheelTransform)
        {
            VehicleBase.WheelState wheelState = wheels.WheelStates()[index];
            float angularPosition = wheelState.wheelCol.angularPosition;
            // The angle is in radians, so π becomes 180° about local X. Y and Z are set to zero
            // each frame, which overwrites any other local rotation.
            wheelTransform.localRotation = Quaternion.Euler(angularPosition * Mathf.Rad2Deg, 0f, 0f);
        }

        public void OnFixedUpdate()
        {
        }
    }
}
