/*
 * Defines the steering fault, reported as Id.SteeringBroken, with only the inherited flag and
 * events.
 */
namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class SteeringBroken : Breakdown
    {
        public override Id Id
        {
            get
            {
                return Id.SteeringBroken;
            }
        }
    }
}
