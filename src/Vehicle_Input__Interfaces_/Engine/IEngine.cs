// The project's engine contract, read by the ignition, fuel tank, audio, HUD and the data-bus writer.
namespace VehicleDynamics
{
    public interface IEngine
    {
        float MinRpm { get; }
        float MaxRpm { get; }
        float IdleRpm { get; }
        bool CanStall { get; set; }

        bool IsWorking();
        bool IsStalled();
        float Rpm();
        float Torque();
        float Power();
        void SetFuelRatio(float ratio);
        void BlockFuelFlow(bool blocked);
    }
}
