// Asks for the user's vehicle to be spawned (respawned) at a position and rotation; VehicleService listens to it.
using UnityEngine;
using Zenject;

namespace TellaDor.Signals
{
    public class SpawnRequestedSignalByVectorQuaternion : Signal<SpawnRequestedSignalByVectorQuaternion, Vector3, Quaternion>
    {
    }
}
