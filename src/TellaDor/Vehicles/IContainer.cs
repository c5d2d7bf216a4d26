using UnityEngine;
using VehicleFactory;

// The project's IContainer: the public surface of BaseUserVehicleBehaviour, which implements it.
namespace TellaDor.Vehicles
{
    public interface IContainer
    {
        T GetVehicleComponent<T>() where T : class;
        T[] GetVehicleComponents<T>() where T : class;
    }
}
