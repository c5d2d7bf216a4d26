/*
 * Implements the aids interface with no behaviour. Every state property stays false, because its
 * private setter is never called. The Set methods ignore their argument, and each Toggle returns
 * false without changing anything.
 */
using VehicleDynamics;

namespace VehicleDynamics {
    public class FakeAids : IAids {
        
        public bool IsAbsActive { get; private set; }
        public bool IsAbsEnabled { get; private set; }
        public bool IsAbsEngaged { get; private set; }
        public bool IsDifferentialLockActive { get; private set; }
        public bool IsEspActive { get; private set; }
        public bool IsEspEnabled { get; private set; }
        public bool IsEspEngaged { get; private set; }
        public bool IsAsrActive { get; private set; }
        public bool IsAsrEnabled { get; private set; }
        public bool IsAsrEngaged { get; private set; }
        
        public void SetAbsActive(bool active) { }

        public void SetAbsEnabled(bool enabled) { }

        /// <summary>
        /// Reports false without flipping any state, so callers treat ABS as still off after the
        /// toggle; ToggleDifferentialLock, ToggleEsp and ToggleAsr behave the same way.
        /// </summary>
        public bool ToggleAbs() { return false; }

        public void SetDifferentialLockActive(bool active) { }

        public bool ToggleDifferentialLock() { return false; }

        public void SetEspActive(bool active) { }

        public void SetEspEnabled(bool enabled) { }

        public bool ToggleEsp() { return false; }

        public void SetAsrActive(bool active) { }

        public void SetAsrEnabled(bool enabled) { }

        public bool ToggleAsr() { return false; }
    }
}
