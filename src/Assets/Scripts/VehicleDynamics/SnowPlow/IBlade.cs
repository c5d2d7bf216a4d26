// One blade of a snow plow: its turn and the snow it meets, removes and throws.
namespace VehicleDynamics
{
    public interface IBlade
    {
        float Turn { get; }
        float TurnFromMinimum { get; }
        float TurnPercentage { get; }
        float AffectedHeight { get; }
        float RemovingRate { get; }
        float SnowRemovedAccumulated { get; }
        float ThrowingDistance { get; }
    }
}
