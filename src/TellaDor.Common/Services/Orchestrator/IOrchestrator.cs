using System;

// The project's scene orchestrator (OrchestratorFromList): loads the exercise through its plugins and calls back the
// objects subscribed to the scene's start, the exercise's end and the scene's end.
namespace TellaDor.Services
{
    public delegate void LoadProgress(string info, float percentage);

    public delegate void LoadComplete();

    public delegate void LoadFailed(int errorGroup, int errorCode, string reason);

    public interface IOrchestrator
    {
        event Action<IOrchestrator> Ready;
        event LoadProgress OnLoadProgress;
        event LoadComplete OnLoadComplete;
        event LoadFailed OnLoadFailed;

        bool OrchestratorReady { get; }

        void Init();
        void InvokeEndExercise();
        void InvokeFinalizeInScene(Action onFinalized);

        void SubscribeInitializeInScene(IInitializeInScene initializeInScene);
        void SubscribeFinalizeInExercise(IFinalizeInExercise finalizeInExercise);
        void SubscribeFinalizeInScene(IFinalizeInScene finalizeInScene);
    }

    public interface IInitializeInScene
    {
        void InitializeInScene();
    }

    public interface IFinalizeInExercise
    {
        void FinalizeInExercise();
    }

    public interface IFinalizeInScene
    {
        void FinalizeInScene();
    }
}
