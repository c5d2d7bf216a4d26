// The project's engine of a motor vehicle: reads the VPP engine on the data bus, feeds fuel and, when the vehicle may not stall, cranks it again.
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class Engine : IEngine, IVehiclePhysicsReliant, IInternalObjectReliant
    {
        private VehicleBase vehicleBase;
        private VehiclePhysics.Engine vppEngine;
        private float fuelRatio = 1f;
        private bool fuelBlocked;
        private bool restarting;
        private int keyBeforeRestart;

        public bool CanStall { get; set; } = true;

        public float MinRpm => vppEngine != null ? vppEngine.settings.idleRpm : 0f;
        public float MaxRpm => vppEngine != null ? vppEngine.settings.maxRpm : 0f;
        public float IdleRpm => vppEngine != null ? vppEngine.settings.idleRpm : 0f;

        public void SetVehiclePhysics(VehicleBase v)
        {
            vehicleBase = v;
            GetInternalObject();
        }

        // The VPP engine block may be replaced when the vehicle is rebuilt: fetch it again.
        public void GetInternalObject()
        {
            if (vehicleBase != null)
                vppEngine = vehicleBase.GetInternalObject(typeof(VehiclePhysics.Engine)) as VehiclePhysics.Engine;
        }

        public bool IsWorking()
        {
            return vehicleBase != null && vehicleBase.data.Get(Channel.Vehicle, VehicleData.EngineWorking) != 0;
        }

        public bool IsStalled()
        {
            return vehicleBase != null && vehicleBase.data.Get(Channel.Vehicle, VehicleData.EngineStalled) != 0;
        }

        public float Rpm()
        {
            return vehicleBase != null ? vehicleBase.data.Get(Channel.Vehicle, VehicleData.EngineRpm) / 1000f : 0f;
        }

        public float Torque()
        {
            return vehicleBase != null ? vehicleBase.data.Get(Channel.Vehicle, VehicleData.EngineTorque) / 1000f : 0f;
        }

        public float Power()
        {
            return vehicleBase != null ? vehicleBase.data.Get(Channel.Vehicle, VehicleData.EnginePower) / 1000f : 0f;
        }

        public void SetFuelRatio(float ratio)
        {
            fuelRatio = Mathf.Clamp01(ratio);
        }

        public void BlockFuelFlow(bool blocked)
        {
            fuelBlocked = blocked;
        }

        // Called every frame by the vehicle.
        public void Update()
        {
            if (vehicleBase == null) return;

            // Without fuel the engine dies: the key is turned off on the bus while it runs.
            if ((fuelBlocked || fuelRatio <= 0f) && IsWorking())
            {
                vehicleBase.data.Set(Channel.Input, InputData.Key, -1);
                return;
            }

            // A vehicle that may not stall is cranked again on the frame after it stalls, and the key goes back where it was.
            if (restarting)
            {
                vehicleBase.data.Set(Channel.Input, InputData.Key, keyBeforeRestart);
                restarting = false;
            }
            else if (!CanStall && IsStalled())
            {
                keyBeforeRestart = vehicleBase.data.Get(Channel.Input, InputData.Key);
                vehicleBase.data.Set(Channel.Input, InputData.Key, 1);
                restarting = true;
            }
        }
    }
}
