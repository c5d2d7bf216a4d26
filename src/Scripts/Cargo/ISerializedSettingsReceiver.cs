// The project's ISerializedSettingsReceiver: a vehicle part that takes the vehicle's serialized settings
// (BaseUserVehicle hands them to each one; CargoManager implements it).
namespace VehicleDynamics
{
    public interface ISerializedSettingsReceiver
    {
        void ApplySettings(ISerializedSettings s);
    }
}
