using TellaDor.SimulatorModes;
using UnityEngine;
using VehicleFactory;

// The project's IUserVehicleBehaviourDeprecated: the public surface of PlateController, which implements it.
namespace TellaDor.Vehicles
{
    public interface IUserVehicleBehaviourDeprecated
    {
        void Update();
        void OnFixedUpdate();
    }
}
