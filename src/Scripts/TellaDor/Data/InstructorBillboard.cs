// The project's billboards an instructor vehicle can carry (Product_InstVehicleBillboard).
namespace VehicleDynamics
{
    public enum InstructorBillboard
    {
        NONE,
        ST,
        SC,
        SENAT
    }
}
