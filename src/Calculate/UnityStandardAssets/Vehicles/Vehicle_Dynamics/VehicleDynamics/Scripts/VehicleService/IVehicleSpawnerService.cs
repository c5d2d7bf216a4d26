// Respawns the user's vehicle: at a given place, or at the spawn point nearest to where it is.
using UnityEngine;

namespace TellaDor.Services
{
    public interface IVehicleSpawnerService : ISceneService
    {
        void RequestSpawnAt(Vector3 position, Quaternion rotation);
        void SpawnToTheNearestPoint();
    }
}
