// The project's scene service, started with the exercise configuration by ServicesLoaderPlugin and finalized in reverse.
namespace TellaDor.Services
{
    public interface ISceneService : IService
    {
        void InitializeInScene(IExerciseConfiguration exerciseConfiguration);
        void OnExerciseEndInScene();
        void FinalizeInScene();
    }
}
