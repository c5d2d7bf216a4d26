using TellaDor.Services;
using UnityEngine;
using Zenject;

// The project's ISceneryCargoManager: the public surface of SceneryCargoManager, which implements it.
public interface ISceneryCargoManager
{
    void SubscribeToFlow(IOrchestrator orchestrator);
    void InitializeInScene();
    void SubscribeToCargoOperations(UnloadZoneContainer UZContainer);
    void UnsubscribeToCargoOperations(UnloadZoneContainer UZContainer);
    float CargoInVehicle { get; set; }
    float SandUnloadedOnDumper { get; set; }
    float RocksUnloadedOnDumper { get; set; }
    float SandUnloadedOnGround { get; set; }
    float RocksUnloadedOnGround { get; set; }
    float MaterialUnloadedOnCrusher { get; set; }
    void Dispose();
}
