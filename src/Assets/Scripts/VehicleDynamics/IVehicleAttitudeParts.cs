// The project's inclinometer (vehicle roll and pitch and their limits) and fifth wheel (trailer coupling) contracts.
namespace VehicleDynamics
{
    public interface IInclinometer
    {
        float Rolling { get; }
        float Pitching { get; }
        float MaxRolling { get; }
        float MaxPitching { get; }
    }

    public interface IFifthWheel
    {
        bool IsCoupled { get; }

        void SetState(bool coupled);
    }
}
