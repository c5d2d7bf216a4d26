using VehicleDynamics;

// The project's instructor-station settings (ConfigInstructor): vehicle, its transmission and billboard.
namespace TellaDor.Configuration
{
    public interface IConfigInstructor
    {
        string ProductInstructorVehicle { get; }
        InstructorBillboard ProductInstVehicleBillboard { get; }
        TransmissionType ProductInstVehicleTransmission { get; }
    }
}
