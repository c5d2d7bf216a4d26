/*
 * Switches the shadow tunnel distance when a tracked camera collider enters this trigger, and
 * calls OutOfTunnel when a vehicle finishes spawning after such an entry. All instances share a
 * static map from camera colliders to perception controllers. The first InitializeInScene outside
 * training manager mode creates it from the main camera, and it is released when the last instance
 * is destroyed. Instances marked as PI vehicle react to any collider once the map exists.
 */
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.EnvironmentService.Shadow;
using TellaDor.Services.Orchestrator.Plugins;
using TellaDor.SimulatorModes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using VehicleDynamics;
using Zenject;

namespace Perception
{
    public class ShadowTunnelTrigger : MonoBehaviour, IInitializeInScene
    {
        [Inject]
        private IVehicleService _vehicleService;
        [Inject]
        private IShadowManager shadowManager;
        [Inject]
        private IAWSCameraService _cameraService;
        [Inject]
        private IOrchestrator _orchestrator;
        [Inject]
        private ISimulatorModes mode;

        /// <summary>
        /// Static so that every trigger shares one map. _instanceCount decides when it is dropped.
        /// </summary>
        private static Dictionary<Collider, BasePerceptionController> _dict; //NOTE: Dictionary has no performance penalties (Big O(1))
        private static int _instanceCount;
        private IAWSPIPOCameraService _pipoCameraService;
        private Collider _col;
        private bool isPIVehicle = false;


        private void Awake()
        {
            // Paired with the decrement in OnDestroy.
            _instanceCount++;
        }

        [Inject]
        void OnInjections()
        {
            _vehicleService.OnCompletedSpawn += _vehicleService_OnCompletedSpawn;
            SubscribeToFlow(_orchestrator);
        }

        /// <summary>
        /// The collider recorded on entry is the only state checked here. _col is cleared on every
        /// path, so one entry leads to at most one OutOfTunnel.
        /// </summary>
        private void _vehicleService_OnCompletedSpawn()
        {
            if (ObjectUtil.IsNull(_col))
                return;

            foreach (var kvp in _dict)
            {
                if (kvp.Key == _col || isPIVehicle)
                {
                    shadowManager.OutOfTunnel();
                    _col = null;
                    return;
                }
            }

            _col = null;
        }

        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeInitializeInScene(this);
        }

        public void InitializeInScene()
        {
            // Only the first call creates the map; later instances reuse it.
            if (_dict == null && !mode.IsTrainingManagerMode())
            {
                _dict = new Dictionary<Collider, BasePerceptionController>();
                Collider colMainCam = _cameraService.MainCamera.GetComponent<LogicCamera>().CameraCollider;
                // The cast throws if the controller is not a CameraPerceptionController.
                BasePerceptionController bpcMainCam = (CameraPerceptionController)_cameraService.MainLogicCamera.PerceptionController;
                Assert.IsNotNull(colMainCam);
                Assert.IsNotNull(bpcMainCam);
                _dict.Add(colMainCam, bpcMainCam);
            }
        }

        /// <summary>
        /// Runs the shared initialisation, then marks this trigger as PI vehicle so it reacts to
        /// any collider.
        /// </summary>
        public void InitializeInScene(IAWSPIPOCameraService cameraService, IVehicleService vehicleService, IEnvironmentService environmentService)
        {
            InitializeInScene();
            _vehicleService = vehicleService;
            _vehicleService.OnCompletedSpawn += _vehicleService_OnCompletedSpawn;
            isPIVehicle = true;
        }


        public void OnDestroy()
        {
            if (ObjectUtil.IsNotNull(_vehicleService)) _vehicleService.OnCompletedSpawn -= _vehicleService_OnCompletedSpawn;
            _instanceCount--;
            // The map is freed only when no trigger instances remain.
            if (_dict != null && _instanceCount <= 0)
            {
                
                _dict.Clear();
                _dict = null;
            }
        }

        private void OnTriggerEnter(Collider c)
        {
            // Triggers fired before any InitializeInScene created the map are ignored.
            if (_dict == null)
                return;
            // With isPIVehicle set, the first entry already matches, so any collider toggles the
            // distance as long as the map is non-empty.
            foreach (var kvp in _dict)
            {
                // PI cameras control shadows in an independent way
                if (kvp.Key == c || isPIVehicle)
                {
                    shadowManager.ToggleTunnelDistance();
                    _col = c;
                    return;
                }
            }
        }
    }
}
