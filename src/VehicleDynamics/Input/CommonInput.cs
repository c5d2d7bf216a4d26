namespace VehicleDynamics.Input
{
    /// <summary>
    /// This input for vehicles with common inputs.
    /// </summary>
    public class CommonInput : BaseInput
    {
        /// <summary>
        /// The only module this adds to BaseInput is breakdown handling.
        /// </summary>
        public BreakdownInput breakdownInput;
    }
}
