/*
 * A breakdown controller that declares no breakdown fields of its own.
 */
namespace VehicleDynamics.Breakdown
{
    public class EmptyBreakdownController : BaseBreakdownController
    {
    }
}
