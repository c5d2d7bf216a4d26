/*
 * Defines the shared state and life cycle of a simulated vehicle fault. Setup caches the user
 * vehicle, its dynamics and their VehicleBase, and clears the broken flag. Break and Repair set or
 * clear that flag and then raise OnBreakDown or OnRepair with this instance. Subclasses change the
 * vehicle in their overrides and call the base version so that the flag and the events stay in
 * step.
 */
using System;
using TellaDor.Reflection;
using TellaDor.Vehicles;
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    public abstract class Breakdown
    {
        protected IUserVehicle userVehicle;

        protected IVehicle vehicle;

        protected VehiclePhysics.VehicleBase vehicleBase;

        protected bool isBrokenDown;

        public abstract Id Id { get; }


        public bool enabled = true;

        public object customData = null;


        public virtual void Setup(IUserVehicle userVehicle)
        {
            isBrokenDown = false;
            this.userVehicle = userVehicle;
            // Setup reads userVehicle.Dynamics and its VehicleBase directly, so the user vehicle
            // must be fully built before Setup runs.
            this.vehicle = userVehicle.Dynamics;
            vehicleBase = vehicle.VehicleBase;
        }

        public virtual bool IsBrokenDown
        {
            get
            {
                return isBrokenDown;
            }
        }

        public virtual void Break()
        {
            isBrokenDown = true;
            FireOnBreakDown();
        }

        public virtual void Repair()
        {
            isBrokenDown = false;
            FireOnRepair();
        }

        public void Toogle()
        {
            // The branch is chosen by the virtual IsBrokenDown, so a subclass that overrides that
            // property also changes which action runs.
            if (IsBrokenDown)
                Repair();
            else
                Break();
        }

        public event Action<Breakdown> OnBreakDown;

        public event Action<Breakdown> OnRepair;

        protected void FireOnBreakDown()
        {
            if (OnBreakDown != null) OnBreakDown(this);
        }

        protected void FireOnRepair()
        {
            if (OnRepair != null) OnRepair(this);
        }

        public virtual void Dispose()
        {

        }
    }
}
