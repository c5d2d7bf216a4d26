/*
 * Links the scene's sand and rock unload zones to the mining operations cargo manager once that
 * service reports ready, and unlinks them on destroy. Outside instructor mode both steps run; in
 * instructor mode neither zone is subscribed.
 */
using UnityEngine;
using Zenject;
using TellaDor.SimulatorModes;
using TellaDor.Services;

public class PIDumperInitializer : MonoBehaviour {

    [Inject]
    ISimulatorModes simMode;
    [Inject]
    IMiningOperationsService miningOperationService;

    ISceneryCargoManager sceneryCargoManager;

    [SerializeField]
    private UnloadZoneContainer _sandUnloadZone;
    [SerializeField]
    private UnloadZoneContainer _rockUnloadZone;

    bool IsPi() {
        return simMode.IsInstructorMode();
    }

    void Start() {
        // The cargo manager is fetched only after the service is ready, so subscribing waits on
        // this event rather than running in Start.
        miningOperationService.OnServiceReady += SubscribeDumper;
    }

    private void SubscribeDumper(IService service) {
        if (!IsPi()) {
            sceneryCargoManager = miningOperationService.GetCargoManager();
            sceneryCargoManager.SubscribeToCargoOperations(_sandUnloadZone);
            sceneryCargoManager.SubscribeToCargoOperations(_rockUnloadZone);
        }
    }

    void OnDestroy() {
        if (!IsPi()) {
            sceneryCargoManager.UnsubscribeToCargoOperations(_sandUnloadZone);
            sceneryCargoManager.UnsubscribeToCargoOperations(_rockUnloadZone);
        }
    }

}
