using UnityEngine;
using VehicleFactory;

// The project's IUserVehicleBehaviour: the public surface of BaseUserVehicleBehaviour, which implements it.
namespace TellaDor.Vehicles
{
    public interface IUserVehicleBehaviour
    {
        T GetVehicleComponent<T>() where T : class;
        T[] GetVehicleComponents<T>() where T : class;
    }
}
