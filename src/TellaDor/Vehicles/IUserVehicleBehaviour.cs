using UnityEngine;
using VehicleFactory;

// The project's IUserVehicleBehaviour: what UserVehicleBehaviourManager calls on each behaviour of its container (BaseUserVehicleBehaviour implements it).
namespace TellaDor.Vehicles
{
    public interface IUserVehicleBehaviour
    {
        void Instantiate(Transform parent, VehicleFactory.VehicleFactory vehicleFactory, BaseUserVehicle frontUserVehicle, VehicleFactory.VehicleFactory frontFactory);
        void InitMyself();
        void InitWithDependencies(IContainer container);
        void ApplySerializedSettings();
        void ApplyParsedSettings();
        void OnUpdate();
        void OnFixedUpdate();
        T GetVehicleComponent<T>() where T : class;
        T[] GetVehicleComponents<T>() where T : class;
    }
}
