// Tells a user vehicle when it is ready to be driven: once its dynamics hold their VPP vehicle and interior components.
using System;
using VehicleDynamics;

namespace TellaDor.Vehicles
{
    public class VehicleReadyHelper
    {
        private Vehicle dynamics;
        private Action onReady;

        public bool IsReady { get; private set; }

        public void Initialize(SerializedSettings settings, Vehicle dynamics, Action onReady)
        {
            this.dynamics = dynamics;
            this.onReady = onReady;
            IsReady = false;
            Check();
        }

        // The dynamics are ready once SetVehiclePhysics has run; then the callback is raised once.
        public void Check()
        {
            if (IsReady || dynamics == null || !dynamics.IsReady()) return;
            IsReady = true;
            onReady?.Invoke();
        }
    }
}
