// The project's project-context service, started one at a time by GlobalOrchestratorFromList.
namespace TellaDor.Services
{
    public interface IGlobalService : IService
    {
        void GlobalInitialization();
    }
}
