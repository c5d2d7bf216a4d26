// The project's gearbox kinds (Product_InstVehicleTransmission and vehicle descriptions).
namespace VehicleDynamics
{
    public enum TransmissionType
    {
        MANUAL,
        AUTOMATIC
    }
}
