// The project's MotorVehicleId: the constants (ids of the vehicle database's motor vehicles) the inspector's ConstPopup
// lists for a preset's id. They are generated from the database, which this copy does not hold, so none is listed.
namespace VehicleDatabase
{
    public static class MotorVehicleId
    {
    }
}
