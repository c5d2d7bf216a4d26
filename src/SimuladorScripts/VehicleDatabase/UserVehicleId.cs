// The project's UserVehicleId: the constants (ids of the vehicle database's user vehicles) the inspector's ConstPopup
// lists for a test setting's vehicle id. They are generated from the database, which this copy does not hold, so none is listed.
namespace VehicleDatabase
{
    public static class UserVehicleId
    {
    }
}
