// The engine of a tracked machine without a VPP engine: it follows the ignition key on the data bus, takes some seconds to start and idles.
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class FakeEngine : IEngine, IVehicleReliant
    {
        private const float IDLE_RPM = 800f;
        private const float MAX_RPM = 2200f;

        private readonly float startingSeconds;
        private VehicleBase vehicleBase;
        private float startingElapsed;
        private bool working;
        private float fuelRatio = 1f;
        private bool fuelBlocked;

        public FakeEngine(float startingSeconds)
        {
            this.startingSeconds = startingSeconds;
        }

        // Held for the settings; this engine has no stall of its own.
        public bool CanStall { get; set; }

        public float MinRpm => IDLE_RPM;
        public float MaxRpm => MAX_RPM;
        public float IdleRpm => IDLE_RPM;

        public void SetVehicle(Vehicle v)
        {
            vehicleBase = v.VehicleBase;
        }

        public bool IsWorking() => working;

        public bool IsStalled() => false;

        // Idle when running, rising with the throttle.
        public float Rpm()
        {
            if (!working) return 0f;
            float throttle = vehicleBase != null ? Mathf.Clamp01(vehicleBase.data.Get(Channel.Input, InputData.Throttle) / 10000f) : 0f;
            return Mathf.Lerp(IDLE_RPM, MAX_RPM, throttle * fuelRatio);
        }

        public float Torque() => 0f;

        public float Power() => 0f;

        public void SetFuelRatio(float ratio)
        {
            fuelRatio = Mathf.Clamp01(ratio);
        }

        public void BlockFuelFlow(bool blocked)
        {
            fuelBlocked = blocked;
        }

        // Key -1 off, 0 on, 1 start: holding start for the starting time starts the engine; off or no fuel stops it.
        public void Update()
        {
            if (vehicleBase == null) return;
            int key = vehicleBase.data.Get(Channel.Input, InputData.Key);
            if (key < 0 || fuelBlocked || fuelRatio <= 0f)
            {
                working = false;
                startingElapsed = 0f;
            }
            else if (key >= 1 && !working)
            {
                startingElapsed += Time.deltaTime;
                if (startingElapsed >= startingSeconds) working = true;
            }
            else if (!working)
            {
                startingElapsed = 0f;
            }
            vehicleBase.data.Set(Channel.Vehicle, VehicleData.EngineWorking, working ? 1 : 0);
            vehicleBase.data.Set(Channel.Vehicle, VehicleData.EngineRpm, (int)(Rpm() * 1000f));
        }

        // After a reposition the machine keeps its engine state on the bus.
        public void Reposition()
        {
            startingElapsed = 0f;
            if (vehicleBase != null)
                vehicleBase.data.Set(Channel.Vehicle, VehicleData.EngineWorking, working ? 1 : 0);
        }
    }
}
