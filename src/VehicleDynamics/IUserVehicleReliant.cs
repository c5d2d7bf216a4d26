using System.Linq;
using TellaDor.Services;
using TellaDor.Vehicles;
using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics;
using Zenject;

using VehicleDynamics.Input;
// The project's IUserVehicleReliant: the public surface of BaseInput, which implements it.
namespace VehicleDynamics
{
    public interface IUserVehicleReliant
    {
        void SetUserVehicle(IUserVehicle userVehicle);
    }
}
