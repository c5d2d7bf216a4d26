// The project's simulator run modes, read through ISimulatorModes.
namespace TellaDor.SimulatorModes
{
    public enum Mode
    {
        Simulation,
        Instructor,
        Replay,
        TrainingModel,
        TestScene,
        Editor
    }
}
