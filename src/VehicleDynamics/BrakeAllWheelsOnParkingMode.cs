/*
 * Holds all wheels with a fixed brake torque while an automatic gearbox is in park. The
 * constructor looks up the gearbox once, falling back to other vehicles under the same parent, and
 * OnFixedUpdate applies the torque on every physics step that the condition holds.
 */
using System;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using TellaDor.Vehicles;

namespace VehicleDynamics
{
    public class BrakeAllWheelsOnParkingMode : IUserVehicleBehaviourDeprecated
    {
        IGearbox gearbox;
        IWheels wheels;

        /// <summary>
        /// The torque is reapplied on every fixed step while the gearbox stays in park.
        /// </summary>
        public float brakeTorque = 5000;

        public BrakeAllWheelsOnParkingMode(IVehicle vehicle, BaseUserVehicle motorVehicle = null)
        {
            
            // Without a motorVehicle the gearbox comes from vehicle; with one, it comes from that
            // vehicle's Dynamics.
            if (ObjectUtil.IsNull(motorVehicle))
                gearbox = vehicle.GetInteriorComponent<IGearbox>();
            else
                gearbox = motorVehicle.Dynamics.GetInteriorComponent<IGearbox>();

            // if from some reason or another it is not possible to get the gearbox from the root...we check all its childs
            if (ObjectUtil.IsNull(gearbox) && ObjectUtil.IsNotNull(motorVehicle))
            {
                // Includes inactive objects under the parent and keeps the first gearbox found.
                foreach (IVehicle i in motorVehicle.transform.parent.gameObject.GetComponentsInChildren<IVehicle>(true))
                {
                    gearbox = i.GetInteriorComponent<IGearbox>();
                    if (ObjectUtil.IsNotNull(gearbox))
                        break;
                }
            }
            

            // Wheels always come from vehicle, even when the gearbox was found elsewhere.
            wheels = vehicle.GetInteriorComponent<IWheels>();    

        }

        public void OnFixedUpdate()
        {
            // A vehicle without a gearbox, or with a manual one, is never braked here.
            bool activate = ObjectUtil.IsNotNull(gearbox) && gearbox.Type() == VehiclePhysics.Gearbox.Type.Automatic && 
                gearbox.GetAutomaticMode() == VehiclePhysics.Gearbox.AutomaticGear.P;
        
            if (activate)
            {
                wheels.ApplyBrakeTorqueToAllWheels(brakeTorque);
            }
        }

        public void Update()
        {
           
        }
    }
}
