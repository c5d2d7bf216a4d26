
/*
 * Exposes a two-wheel vehicle's anti-lock and traction control through the aids interface. Each
 * one is wrapped in an Aid built from a setter and getter lambda over the controller's component
 * flag. ASR calls go to the traction-control Aid. ESP and differential lock are fixed at false and
 * their setters do nothing. SetVehiclePhysics must run before any ABS or ASR member is used, since
 * abs and tcs are assigned only there.
 */
namespace VehicleDynamics {
    public class MotorcycleAidsController : IVehiclePhysicsReliant, IAids {
        
        /// <summary>
        /// Both Aid fields stay null until SetVehiclePhysics assigns them.
        /// </summary>
        private Aid abs;
        private Aid tcs;

        private VehiclePhysics.VPTwoWheelController vehicleController;
        
        public bool IsEspEnabled { get { return false; } }
        public bool IsAbsActive { get { return abs.IsActive; } }
        public bool IsAbsEnabled { get { return abs.Enabled; } }
        public bool IsAbsEngaged { get { return abs.IsEngaged; } }

        public void SetAbsActive(bool active) { abs.SetActive(active); }

        public void SetAbsEnabled(bool enabled) { abs.Enabled = enabled; }

        public bool ToggleAbs() { return abs.Toggle(); }

        public bool IsAsrActive { get { return tcs.IsActive; } }
        public bool IsAsrEngaged { get { return tcs.IsEngaged; } }

        public void SetAsrActive(bool active) { tcs.SetActive(active); }

        public void SetAsrEnabled(bool enabled) { tcs.Enabled = enabled; }
        
        public bool ToggleAsr() { return tcs.Toggle(); }

        public bool IsAsrEnabled { get { return tcs.Enabled; } }

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase v) {
            // The cast throws InvalidCastException when given any VehicleBase that is not a
            // VPTwoWheelController.
            vehicleController = (VehiclePhysics.VPTwoWheelController)v;
            // The lambdas capture this instance and read the vehicleController field each time
            // they run, so they follow whatever controller the field currently holds.
            abs = new Aid(vehicleController, 17,
                (b) => vehicleController.antiLock.enabled = b,
                () => vehicleController.antiLock.enabled);

            tcs = new Aid(vehicleController, 18,
                (b) => vehicleController.tractionControl.enabled = b,
                () => vehicleController.tractionControl.enabled);
        }

        public bool IsDifferentialLockActive { get { return false; } }
        public void SetDifferentialLockActive(bool activated) { }

        public bool ToggleDifferentialLock() { return false; }

        public bool IsEspActive { get { return false; } }

        public bool IsEspEngaged { get { return false; } }

        public void SetEspActive(bool active) { }

        public void SetEspEnabled(bool enabled) { }

        public bool ToggleEsp() { return false; }
    }
}
