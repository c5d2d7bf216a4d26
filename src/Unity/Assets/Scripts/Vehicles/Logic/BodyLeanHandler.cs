/*
 * Each frame, Update tilts the rider body about its local z axis toward the lean input scaled by
 * maxLean, moving at a limited rate. While the fall-off flag is set, the z angle is forced to 0.
 */
using TellaDor.Vehicles;
using UnityEngine;
using UnityEngine.Assertions;

namespace VehicleDynamics
{
    public class BodyLeanHandler : IUserVehicleBehaviourDeprecated
    {
        private IMotorcycleLean leanController;
        private Transform body;
        public float maxLean;
        private IFallOff fallOff;
        private float inclination;

        public BodyLeanHandler(IMotorcycleLean lean, BodyLeanDescriptor descriptor,IFallOff fallOff)
        {
            Assert.IsNotNull(lean);
            Assert.IsNotNull(descriptor);
            Assert.IsNotNull(fallOff);
            this.leanController = lean;
            this.body = descriptor.body;
            this.maxLean = descriptor.bodyMaxLean;
            this.fallOff = fallOff;
        }
        
        public void Update()
        {
            Vector3 bodyRotationEulerAngles = body.localRotation.eulerAngles;
            float leanInput = leanController.LeanInput;
            // The lean moves toward its target at no more than 50 degrees per second. For example,
            // with input 0.5 and maxLean 30 the target is 15, which is reached from 0 in 0.3 s.
            inclination = Mathf.MoveTowards(inclination, leanInput * maxLean, Time.deltaTime * 50f);
            // During fall-off, inclination keeps tracking the input. When the flag clears, the
            // body returns to that tracked value instead of starting from 0.
            bodyRotationEulerAngles.z = fallOff.IsFallOff ? 0 : -inclination;
            body.localRotation = Quaternion.Euler(bodyRotationEulerAngles);
        }

        public void OnFixedUpdate()
        {
        }
    }
}
