// The retarder lever of a motor vehicle: its level goes to the VPP retarder input on the data bus.
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class RetarderController : MonoBehaviour, IRetarderController, IVehicleReliant
    {
        private VehicleBase vehicleBase;

        public void SetVehicle(Vehicle v)
        {
            vehicleBase = v.VehicleBase;
            if (vehicleBase != null) vehicleBase.data.Set(Channel.Input, InputData.Retarder, 0);
        }
    }
}
