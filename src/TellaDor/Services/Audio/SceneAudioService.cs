/*
 * Collects the scene's audio managers and drives their lifecycle. InitializeInScene marks the
 * service ready and defers the rest to the orchestrator's load completion. At that point vehicle
 * sounds are created when available, and every BaseAudioManager found in the scene is added and
 * initialized. Managers registered after that are initialized at once. OnExerciseEndInScene
 * finishes every manager, and FinalizeInScene releases the list.
 */
using TellaDor.ExceptionManagement.Log.Serializable;
using TellaDor.Services.Audio.Managers;
using System.Collections.Generic;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio
{
    /// <summary>
    /// Service to manage sound on scene
    /// </summary>
    public class SceneAudioService : MonoService, ISceneAudioService
    {
        [Inject]
        private IGlobalAudioService globalAudioService;

        private List<ISceneAudioManager> managers = new List<ISceneAudioManager>();
        /// <summary>
        /// Set only after InitManagers runs; it tells RegisterManager whether a new manager must be
        /// initialized immediately.
        /// </summary>
        private bool managersInitialized = false;
        [Inject]
        private IVehicleService vehicleService;
        [Inject]
        private IFactory<VehicleSounds, UnityEngine.GameObject, bool> logicVehicleSounds;
        [Inject]
        private IOrchestrator orchestrator;

        public override event ServiceReady OnServiceReady;

        public override event ServiceInitializationFailed OnServiceFailed;

        /// <summary>
        /// Loads all ISceneAudioManagers found on scene
        /// </summary>
        /// <param name="exerciseConfiguration"></param>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // A second instance reports ALREADY_INITIALIZED at info level and returns before
            // subscribing or raising readiness.
            if (CheckInstance())
            {
                if (OnServiceFailed != null) OnServiceFailed(this, ServiceError.ALREADY_INITIALIZED, (int)LogMessageType.Info, string.Format("Service {0} has been instanced twice", this.ServiceName));

                return;
            }
            // Managers load after the orchestrator finishes loading, so managers present in the
            // scene by then are found.
            orchestrator.OnLoadComplete += FinishInitialization;

            IsServiceReady = true;

            if (ObjectUtil.IsNotNull(OnServiceReady)) OnServiceReady(this);
        }

        private void FinishInitialization()
        {
            // Vehicle sounds are created only when the vehicle defines them and the audio bank is
            // loaded.
            if (ObjectUtil.IsNotNull(vehicleService.StaticInfo.VehicleSounds) && globalAudioService.IsBankLoaded())
                logicVehicleSounds.Create(vehicleService.StaticInfo.VehicleSounds, gameObject);

            LoadManagers();
            InitManagers();
        }

        public void FinalizeInScene()
        {
            managers.Clear();
            managers = null;
        }

        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
            FinalizeManagers();
        }

        /// <summary>
        /// Adds a new BaseAudioManagers to the scene.
        /// </summary>
        /// <param name="manager"></param>
        public void RegisterManager(BaseAudioManager manager)
        {
            // Duplicates are ignored, so a manager is never initialized twice through this path.
            if (managers.Contains(manager))
                return;

            managers.Add(manager);

            //Handles managers that have been added while in game
            if (managersInitialized)
                manager.Init();
        }

        private void LoadManagers()
        {
            // Merges managers found in the scene with those registered earlier, skipping ones
            // already listed; early registrations get Init here.
            foreach (BaseAudioManager manager in FindObjectsOfType<BaseAudioManager>()) if (!managers.Contains(manager)) managers.Add(manager);
        }

        private void InitManagers()
        {
            foreach (BaseAudioManager manager in managers)
            {
                manager.Init();
            }
            // The flag is set after the loop, so managers listed before this point are initialized
            // exactly once by the loop.
            managersInitialized = true;
        }

        private void FinalizeManagers()
        {
            foreach (BaseAudioManager manager in managers)
            {
                manager.Finish();
            }
        }
    }
}
