/*
 * Drives the left and right track Animators from wheel spin. InitWithDependencies works out the
 * clip's base speed and finds the first left and first right wheel indices. Each OnUpdate converts
 * each wheel's surface speed into the animator's Speed parameter.
 */
using UnityEngine;
using VehiclePhysics;

namespace TellaDor.Vehicles
{
    public class TracksAnimationHandler : BaseUserVehicleBehaviour
    {
        private VehicleBase vehicle;
        private TracksDescriptor tracksDescriptor;
        private float trackDefaultSpeed;
        private int leftWheelIndex;
        private int rightWheelIndex;

        public override void InitWithDependencies(IContainer container)
        {
            vehicle = container.GetVehicleComponent<VehicleBase>();
            tracksDescriptor = container.GetVehicleComponent<TracksDescriptor>();
            // Track length divided by clip length is the surface speed matching one clip play. For
            // example, a track length of 6 with a clip length of 2 gives 3.
            trackDefaultSpeed = tracksDescriptor.trackLength / tracksDescriptor.moveClipLength;
            leftWheelIndex = vehicle.GetWheelIndex(0, VehicleBase.WheelPos.Default);
            rightWheelIndex = vehicle.GetWheelIndex(0, VehicleBase.WheelPos.Right);
        }

        public override void OnUpdate()
        {
            UpdateAnimator(vehicle.wheelState[leftWheelIndex], tracksDescriptor.leftTrack);
            UpdateAnimator(vehicle.wheelState[rightWheelIndex], tracksDescriptor.rightTrack);
        }

        private void UpdateAnimator(VehicleBase.WheelState wheel, Animator animator)
        {
            float velocity = wheel.angularVelocity * wheel.wheelCol.radius;
            // Angular velocity times radius gives surface speed. Dividing it by the base speed
            // gives 1 at that speed, 2 at a surface speed of 6 when the base is 3, and a negative
            // value when the wheel turns backwards.
            float speed = velocity / trackDefaultSpeed;
            animator.SetFloat("Speed", speed);
        }
    }
}
