// The project's current-mode query, bound by GlobalInstaller and injected by installers and services.
namespace TellaDor.SimulatorModes
{
    public interface ISimulatorModes
    {
        Mode Mode { get; set; }

        bool IsSimulationMode();
        bool IsInstructorMode();
        bool IsReplayMode();
        bool IsTrainingManagerMode();
        bool IsTestSceneMode();
    }
}
