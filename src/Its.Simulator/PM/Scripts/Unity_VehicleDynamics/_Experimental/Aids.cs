/*
 * Puts the vehicle's anti-lock, anti-spin and stability control behind a common switch interface.
 * Each Aid holds a setter and getter lambda for one component's enabled flag, plus an index into
 * the vehicle data channel. AidsController builds three of these in SetVehiclePhysics and forwards
 * its members to them. Enabled acts as a permission: requests to switch an aid on only go through
 * while it is true. The differential lock switches between Locked and the differential type read
 * at setup, and every member except SetVehiclePhysics needs that setup to have run first.
 */
using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class Aid
    {
        /// <summary>
        /// Defaults to false, so until it is set, every SetActive call switches the aid off.
        /// </summary>
        public bool Enabled { get; set; }

        private readonly VehicleBase vehicle;
        private readonly Action<bool> setActive;
        private readonly Func<bool> getActive;
        private readonly int busEngaged;

        public Aid(VehicleBase v, int busEngaged, Action<bool> set, Func<bool> get)
        {
            this.vehicle = v;
            this.busEngaged = busEngaged;
            this.setActive = set;
            this.getActive = get;
        }

        public bool IsEngaged {
            get
            {
                // Reads the engaged state from the vehicle data channel; any nonzero value counts
                // as engaged.
                return vehicle.data.Get(Channel.Vehicle, busEngaged) != 0;
            }
        }

        public bool IsActive
        {
            get
            {
                return getActive();
            }
        }

        public void SetActive(bool isActive)
        {
            // A request to switch on becomes false when the aid is not enabled; switching off
            // always goes through.
            setActive(isActive && Enabled);
        }
        
        /// <summary>
        /// Returns the state read back after the change, so toggling on while disabled returns
        /// false.
        /// </summary>
        public bool Toggle() {
            SetActive(!getActive());
            return IsActive;
        }
    }

    public class AidsController : IVehiclePhysicsReliant, IAids
    {
        private Aid abs;
        private Aid asr;
        private Aid esp;

        private VPVehicleController vehicleController;

        /// <summary>
        /// Captured once in SetVehiclePhysics and restored whenever the lock is released.
        /// </summary>
        private Differential.Type defaultDiferential;

        public bool IsAbsActive
        {
            get
            {
                return abs.IsActive;
            }
        }

        public bool IsAbsEnabled
        {
            get
            {
                return abs.Enabled;
            }
        }
        public bool IsEspEnabled
        {
            get
            {
                return esp.Enabled;
            }
        }
        public bool IsAsrEnabled
        {
            get
            {
                return asr.Enabled;
            }
        }

        public bool IsAbsEngaged
        {
            get
            {
                return abs.IsEngaged;
            }
        }

        public void SetAbsActive(bool active)
        {
            abs.SetActive(active);
        }

        public void SetAbsEnabled(bool enabled)
        {
            abs.Enabled = enabled;
        }

        public bool ToggleAbs()
        {
            return abs.Toggle();
        }

        public bool IsDifferentialLockActive
        {
            get
            {
                return vehicleController.differential.type == Differential.Type.Locked;
            }
        }


        public void SetDifferentialLockActive(bool activated)
        {
            // If the differential was already Locked at setup, releasing the lock changes nothing.
            vehicleController.differential.type = activated
                ? Differential.Type.Locked
                : defaultDiferential;
        }

        public bool ToggleDifferentialLock()
        {
            SetDifferentialLockActive(!IsDifferentialLockActive);
            return IsDifferentialLockActive;
        }

        public bool IsEspActive
        {
            get
            {
                return esp.IsActive;
            }
        }

        public bool IsEspEngaged
        {
            get
            {
                return esp.IsEngaged;
            }
        }

        public void SetEspActive(bool active)
        {
            esp.SetActive(active);
        }

        public void SetEspEnabled(bool enabled)
        {
            esp.Enabled = enabled;
        }

        public bool ToggleEsp()
        {
            return esp.Toggle();
        }

        // asr
        public bool IsAsrActive
        {
            get
            {
                return asr.IsActive;
            }
        }

        public bool IsAsrEngaged
        {
            get
            {
                return asr.IsEngaged;
            }
        }

        public void SetAsrActive(bool active)
        {
            asr.SetActive(active);
        }

        public void SetAsrEnabled(bool enabled)
        {
            asr.Enabled = enabled;
        }

        public bool ToggleAsr()
        {
            return asr.Toggle();
        }

        public void SetVehiclePhysics(VehicleBase v)
        {
            // The cast throws InvalidCastException when v is not a VPVehicleController.
            vehicleController = (VPVehicleController)v;
            defaultDiferential = vehicleController.differential.type;
            // The lambdas capture vehicleController, so each aid reads and writes the live enabled
            // flags. Setup leaves their current states unchanged, while Enabled starts false on
            // all three.
            abs = new Aid(vehicleController, VehicleData.AbsEngaged, (bool b) => vehicleController.antiLock.enabled = b, () => vehicleController.antiLock.enabled);
            asr = new Aid(vehicleController, VehicleData.AsrEngaged, (bool b) => vehicleController.antiSpin.enabled = b, () => vehicleController.antiSpin.enabled);
            esp = new Aid(vehicleController, VehicleData.EscEngaged, (bool b) => vehicleController.stabilityControl.enabled = b, () => vehicleController.stabilityControl.enabled);
        }
    }
}
