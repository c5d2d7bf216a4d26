using TrainingManager;

namespace TellaDor.Services
{
    /// <summary>
    /// The spawn points of the loaded scenery (grouped in spawn zones) and those a Training-Manager exercise adds.
    /// </summary>
    public interface ISpawnPointService : ISceneService
    {
        SpawnPointDescriptor GetSpawnPointByIndex(int index);
        void RegisterTrainingManagerSpawnPoint(TMSpawnPoint spawnPoint);
    }
}
