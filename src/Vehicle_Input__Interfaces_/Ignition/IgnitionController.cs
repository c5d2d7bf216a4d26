using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class IgnitionController : IIgnitionController, IVehicleReliant
    {
        public IgnitionState Status { get; private set; }
        public IgnitionState KeyStatus { get; private set; }
        public bool IsBlocked { get; private set; }
        public event KeyStatusChange OnKeyStatusChange;

        private const int INPUT_CHANNEL = 0;
        private const int INPUT_IGNITION = 9;

        private VehiclePhysics.VehicleBase vehicleBase = null;

        private float rpmThreshold;
        private IEngine engine = null;

        public void SetBlocked(bool isBlocked)
        {
            IsBlocked = isBlocked;
        }

        public void SetKeyStatus(IgnitionState newStatus)
        {
            // Only a change of key position is handled; repeating the current position leaves
            // Status and the bus untouched.
            if (newStatus != KeyStatus)
            {
                KeyStatus = newStatus;

                // If the engine has been auto-shutdown
                // and the fuel flow is blocked because of security lockdown (ecu blocked)
                // A posterior engine ignition overrides the auto-shutdown, 
                // put the engine into:
                // STARTING : if the ignition is in IGNITE mode.
                // ON/OFF : if the ignition is in DRIVE/OFF mode
                engine.BlockFuelFlow(IsBlocked);

                if (!IsBlocked)
                {
                    Status = KeyStatus;
                }
                else
                {
                    // But if the engine is running in the security lockdown,
                    // then: we shutdown the engine 
                    // and the starter motor cutted 
                    // regardless of the request made by the player.

                    if (engine.Rpm() > rpmThreshold)
                    {
                        // In lockdown, an engine still above the threshold is forced off whatever
                        // the key requests.
                        Status = IgnitionState.Off;
                    }
                    else if (KeyStatus == IgnitionState.Ignite)
                    {
                        // In lockdown, Ignite is downgraded to Drive so the starter never engages.
                        Status = IgnitionState.Drive;
                    }
                    else
                    {
                        Status = KeyStatus;
                    }
                }

                // The bus receives the effective Status, which can differ from KeyStatus while
                // blocked.
                SetBus(Status);
            }
        }

        private void SetBus(IgnitionState newStatus)
        {
            int value = Status2DataBus(newStatus);
            vehicleBase.data.Set(INPUT_CHANNEL, INPUT_IGNITION, value);
        }

        public int Status2DataBus(IgnitionState state)
        {
            // The bus value is one less than the enum's underlying value, so an underlying value
            // of 1 is sent as 0.
            return (int)state - 1;
        }

        public void SetVehicle(Vehicle v)
        {
            vehicleBase = v.VehicleBase;
            engine = v.GetInteriorComponent<IEngine>();
            Assert.IsNotNull(engine);

            // We need to set a threshold just below to idleRpm, otherwise the engine will be off all the time.
            rpmThreshold = engine.MinRpm * 0.5f;

            // Start unblocked and Off, and write it to the bus so the bus matches Status before
            // any key change. The threshold above is half of MinRpm, so MinRpm 800 gives 400.
            IsBlocked = false;
            KeyStatus = IgnitionState.Off;
            Status = KeyStatus;
            SetBus(KeyStatus);
        }
    }
}
