/*
 * Each Update reads the bucket axis and then the boom axis from the input service. It passes both
 * values unchanged to the wheel loader component.
 */
using System;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class LoaderInput : VehicleComponentInput<IWheelLoader>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int bucketId = 253;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int boomId = 252;

        public override void Update()
        {
            float bucketValue = inputService.GetAxis(bucketId);
            component.SetBucketInput(bucketValue);
            float boomValue = inputService.GetAxis(boomId);
            component.SetBoomInput(boomValue);
        }
    }
}
