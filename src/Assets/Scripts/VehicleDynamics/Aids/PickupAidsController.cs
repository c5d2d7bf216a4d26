/*
 * Exposes a pickup's driver aids through IAids by wrapping the vehicle controller's anti-lock,
 * anti-spin, stability-control and traction-control flags in Aid objects. It also offers a
 * differential lock that switches the controller's differential type. SetVehiclePhysics must run
 * first: it casts the vehicle, records the starting differential type and builds the four Aid
 * instances, and the other members dereference those fields. The ASR members drive the asr and tcs
 * aids together, so callers see one combined anti-slip control.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace VehicleDynamics {
    public class PickupAidsController : IVehiclePhysicsReliant, IAids {
        
        private Aid abs;
        private Aid asr;
        private Aid esp;
        private Aid tcs;

        private VehiclePhysics.VPVehicleController vehicleController;

        /// <summary>
        /// Differential type found when the vehicle was attached, and unlocking returns to it; if
        /// the controller already started Locked, turning the lock off leaves it Locked.
        /// </summary>
        private VehiclePhysics.Differential.Type defaultDiferential;

        public bool IsAbsActive { get { return abs.IsActive; } }
        public bool IsAbsEnabled { get { return abs.Enabled; } }
        public bool IsEspEnabled { get { return esp.Enabled; } }
        public bool IsAsrEnabled { get { return asr.Enabled; } }
        public bool IsTcsEnabled { get { return tcs.Enabled; } }

        public bool IsAbsEngaged { get { return abs.IsEngaged; } }

        public void SetAbsActive(bool active) { abs.SetActive(active); }

        public void SetAbsEnabled(bool enabled) { abs.Enabled = enabled; }

        public bool ToggleAbs() { return abs.Toggle(); }

        public bool IsDifferentialLockActive {
            get { return vehicleController.differential.type == VehiclePhysics.Differential.Type.Locked; }
        }
        
        public void SetDifferentialLockActive(bool activated) {
            vehicleController.differential.type = activated ?
                VehiclePhysics.Differential.Type.Locked :
                defaultDiferential;
        }

        public bool ToggleDifferentialLock() {
            SetDifferentialLockActive(!IsDifferentialLockActive);
            return IsDifferentialLockActive;
        }

        public bool IsEspActive { get { return esp.IsActive; } }
        public bool IsEspEngaged { get { return esp.IsEngaged; } }

        public void SetEspActive(bool active) { esp.SetActive(active); }

        public void SetEspEnabled(bool enabled) { esp.Enabled = enabled; }

        public bool ToggleEsp() { return esp.Toggle(); }

        public bool IsAsrActive { get { return asr.IsActive; } }
        /// <summary>
        /// Reports engaged when either anti-spin or traction control is intervening, matching the
        /// pairing in SetAsrActive and SetAsrEnabled.
        /// </summary>
        public bool IsAsrEngaged { get { return asr.IsEngaged || tcs.IsEngaged; } }

        public void SetAsrActive(bool active) { asr.SetActive(active); tcs.SetActive(active); }

        public void SetAsrEnabled(bool enabled) {
            asr.Enabled = enabled;
            tcs.Enabled = enabled;
        }

        /// <summary>
        /// Active state is read only from asr; tcs follows because SetAsrActive gives both the same
        /// value.
        /// </summary>
        public bool ToggleAsr() { SetAsrActive(!IsAsrActive); return IsAsrActive; }
        
        public void SetVehiclePhysics(VehiclePhysics.VehicleBase v) {
            // Throws InvalidCastException if the vehicle is some other VehicleBase type.
            vehicleController = (VehiclePhysics.VPVehicleController)v;

            defaultDiferential = vehicleController.differential.type;
            
            // Each Aid gets a setter and a getter lambda bound to one of the controller's enabled
            // flags; the lambdas read the vehicleController field when they run, not when they are
            // created.
            abs = new Aid(vehicleController, 17,
                (b) => vehicleController.antiLock.enabled = b,
                () => vehicleController.antiLock.enabled);
            
            asr = new Aid(vehicleController, 20,
                (b) => vehicleController.antiSpin.enabled = b,
                () => vehicleController.antiSpin.enabled);
            
            esp = new Aid(vehicleController, 19,
                (b) => vehicleController.stabilityControl.enabled = b,
                () => vehicleController.stabilityControl.enabled);
            
            tcs = new Aid(vehicleController, 18,
                (b) => vehicleController.tractionControl.enabled = b,
                () => vehicleController.tractionControl.enabled);
        }
    }
}
