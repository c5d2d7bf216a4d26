// The project's holder of the current simulator mode (GlobalInstaller sets it from the product root).
namespace TellaDor.SimulatorModes
{
    public class SimulatorModes : ISimulatorModes
    {
        public Mode Mode { get; set; } = Mode.Simulation;

        public bool IsSimulationMode() { return Mode == Mode.Simulation; }
        public bool IsInstructorMode() { return Mode == Mode.Instructor; }
        public bool IsReplayMode() { return Mode == Mode.Replay; }
        public bool IsTrainingManagerMode() { return Mode == Mode.TrainingModel; }
        public bool IsTestSceneMode() { return Mode == Mode.TestScene; }
    }
}
