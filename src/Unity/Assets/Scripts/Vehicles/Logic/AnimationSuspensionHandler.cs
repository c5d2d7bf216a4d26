/*
 * Each frame, Update plays the front and rear suspension animations on animator layers 1 and 2.
 * The compression of the two wheels chooses how far into each clip to play, unless the
 * descriptor's override values are in use. Breakdown events of type SuspensionFailure switch the
 * animator off, and repair events switch it back on. While it is off, the shock absorber is held
 * at a fixed failure offset. The constructor subscribes to the controller's events, and Dispose
 * removes those subscriptions.
 */
using TellaDor.Vehicles;
using UnityEngine;
using UnityEngine.Assertions;
using VehicleDynamics.Breakdown;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class AnimationSuspensionHandler : IUserVehicleBehaviourDeprecated
    {
        private IWheels wheels;
        private Animator animator;
        private int runningFrontStateHash;
        private int runningRearStateHash;
        private int frontWheelIndex;
        private int rearWheelIndex;
        private AnimationSuspensionDescriptor _animationSuspensionDescriptor;
        private MotorbikeWheelDescriptor _wheelDescriptor;
        private IBreakdownController _breakdownController;
        private Transform _absorber;

        public AnimationSuspensionHandler(IWheels wheels, MotorbikeWheelDescriptor wheelDescriptor, AnimationSuspensionDescriptor descriptor,IBreakdownController breakdownController)
        {
                        Assert.IsNotNull(wheels);
                        Assert.IsNotNull(descriptor);
                        Assert.IsNotNull(breakdownController);
                        Assert.IsNotNull(wheelDescriptor);
                        
                        _breakdownController = breakdownController;
                        // These subscriptions stay on the controller until Dispose runs. If the
                        // handler is dropped without Dispose, the controller keeps calling into
                        // it.
                        _breakdownController.OnBrokendown += HandleOnVehicleBreakdown;
                        _breakdownController.OnRepaired += HandleOnRepaired;
                        
                        this.wheels = wheels;
                        animator = descriptor.animator;
                        this._animationSuspensionDescriptor = descriptor;
                        this._wheelDescriptor = wheelDescriptor;
                        
                        // The states playing on layers 1 and 2 at construction become the front
                        // and rear states that Update scrubs.
                        runningFrontStateHash = animator.GetCurrentAnimatorStateInfo(1).shortNameHash;
                        runningRearStateHash = animator.GetCurrentAnimatorStateInfo(2).shortNameHash;
                        
                        // The front wheel is looked up with 0 and the rear with 1, both at
                        // WheelPos.Default. The resulting indices select entries from
                        // WheelStates() in Update.
                        frontWheelIndex = wheels.GetWheelIndex(0, VehicleBase.WheelPos.Default);
                        rearWheelIndex = wheels.GetWheelIndex(1, VehicleBase.WheelPos.Default);
                
                        var wheel = _wheelDescriptor.axles[0].uniqueWheel.wheel;
                        // The absorber is the grandparent of the first axle's wheel transform. The
                        // failure offset is applied to it.
                        _absorber = wheel.parent.parent;
        }

        private void HandleOnRepaired(Breakdown.Breakdown breakdown)
        {
            // Any other kind of breakdown leaves the animator as it is.
            if (breakdown is SuspensionFailure)
            {
                animator.enabled = true;
            }
        }
        
        private void HandleOnVehicleBreakdown(Breakdown.Breakdown breakdown)
        {
            if (breakdown is SuspensionFailure)
            {
                animator.enabled = false;
                //note: La rotación de las "ruedas" la maneja el MotorcycleWheelHandler
            }
        }
        
        public void Update()
        {
            VehicleBase.WheelState frontWheelState = wheels.WheelStates()[frontWheelIndex];
            VehicleBase.WheelState rearWheelState = wheels.WheelStates()[rearWheelIndex];
            // The animator's enabled flag is the only record of whether the suspension has failed.
            if (animator.enabled)
            {
                // With OverrideBehaviour set, the fixed descriptor values replace the wheel
                // compressions as the normalized times for both layers.
                animator.Play(runningFrontStateHash, 1,
                    _animationSuspensionDescriptor.OverrideBehaviour
                        ? _animationSuspensionDescriptor.OverrideFrontSuspension
                        : frontWheelState.suspensionCompression);
                animator.Play(runningRearStateHash, 2,
                    _animationSuspensionDescriptor.OverrideBehaviour
                        ? _animationSuspensionDescriptor.OverrideRearSuspension
                        : rearWheelState.suspensionCompression);
            }
            else
            {
                // The offset is negated and rewritten every frame while the animator is off. For
                // example, an offset of (0, 0.1, 0) puts the absorber at (0, -0.1, 0).
                _absorber.localPosition = -_animationSuspensionDescriptor.SuspensionFailureOffset;
            }
        }

        public void Dispose()
        {
            _breakdownController.OnBrokendown -= HandleOnVehicleBreakdown;
            _breakdownController.OnRepaired -= HandleOnRepaired;
        }
        
        public void OnFixedUpdate()
        {
        }
    }
}
