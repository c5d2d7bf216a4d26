using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Places the user vehicle: at the exercise's spawn point when the scene starts, at a given place, or at the
    /// spawn point nearest to where it is.
    /// </summary>
    public interface IVehicleSpawnerService : ISceneService
    {
        void RequestSpawnAt(Vector3 position, Quaternion rotation);
        void SpawnToTheNearestPoint();
    }
}
