/*
 * Reads the excavator's swing, stick, boom and bucket axes and two sideshift buttons every Update
 * and pushes them to the IExcavator component. A separate button holds the bucket still while it
 * is pressed.
 */
using System;
using VehiclePhysics;
using Zenject;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class ExcavatorInput : VehicleComponentInput<IExcavator>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int swingId = 258;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int stickId = 257;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int boomId = 252;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int bucketId = 253;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int sideshiftRightId = 270;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int sideshiftLeftId = 269;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int BlockingBucketId = 279;


        public override void Update()
        {
            float swingValue = inputService.GetAxis(swingId);
            float stickValue = inputService.GetAxis(stickId);
            float boomValue = inputService.GetAxis(boomId);
            // Only the bucket axis goes through MathUtils.Scale, which is given the bounds -1, 1
            // and then 1, -1, with their order swapped.
            float bucketValue = MathUtils.Scale(inputService.GetAxis(bucketId), -1, 1, 1, -1);
            float sideshiftValue = 0f;
            var isBlockedBucketInput = inputService.GetButton(BlockingBucketId);

            if (inputService.GetButton(sideshiftRightId))
                sideshiftValue = -1f;
            // This is checked after the right button, so with both buttons held the left one wins
            // and sideshift is 1. With neither held it stays 0.
            if (inputService.GetButton(sideshiftLeftId))
                sideshiftValue = 1f;

            component.SetSwingInput(swingValue);
            component.SetStickInput(stickValue);
            component.SetBoomInput(boomValue);
            // While the blocking button is held the bucket gets 0 whatever its axis reads, and the
            // other joints still move.
            component.SetBucketInput(isBlockedBucketInput ? 0f : bucketValue);
            component.SetSideshiftInput(sideshiftValue);
        }
    }
}
