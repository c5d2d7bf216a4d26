using System.Collections.Generic;
using TellaDor.HUD;

// The project's orchestrator plugin contracts: each step of loading an exercise is one plugin, found by its interface.
namespace TellaDor.Services.Orchestrator.Plugins
{
    public delegate void OrchestratorPluginEvent(IOrchestratorPlugin plugin);

    public delegate void OrchestratorPluginErrorEvent(int errorGroup, int errorCode, string reason);

    public interface IOrchestratorPlugin
    {
        event OrchestratorPluginEvent OnPluginInitialized;
        event OrchestratorPluginEvent OnPluginDisposed;
        event OrchestratorPluginErrorEvent OnPluginError;

        void Initialize(IHUDMessage progressMessage);
        void Dispose();
    }

    public interface IExerciseConfigurationPlugin : IOrchestratorPlugin
    {
        IExerciseConfiguration ExerciseConfiguration { get; }
        Dictionary<string, string> ExerciseParams { get; }
    }

    public interface IServicesLoaderPlugin : IOrchestratorPlugin
    {
        void FinalizeInScene();
        void FinalizeInExercixe();
    }

    public interface IScenesLoaderPlugin : IOrchestratorPlugin { }

    public interface ISceneInjectPlugin : IOrchestratorPlugin { }

    public interface INetInitializeFirstStepPlugin : IOrchestratorPlugin { }

    public interface INetInitializeSecondStepPlugin : IOrchestratorPlugin { }

    public interface INetInitializeThirdStepPlugin : IOrchestratorPlugin { }

    public interface IExerciseInstantiatorPlugin : IOrchestratorPlugin { }

    public interface IGIReadyPlugin : IOrchestratorPlugin { }
}
