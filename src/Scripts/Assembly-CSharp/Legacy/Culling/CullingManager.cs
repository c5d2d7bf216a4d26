/*
 * Builds one hidden GameObject that carries a tree culling controller and a snow culling
 * controller, and keeps their culling groups bound to the active logic cameras. Injection runs
 * Init, which subscribes to scene loading, camera pivot changes and the orchestrator flow. Once
 * the scene loads, the controllers are initialised and a coroutine waits for the cameras before
 * the first rebind. Each pivot change clears both systems, waits 1.25 seconds, then registers the
 * child cameras whose culling mask includes the vegetation or water layer. Deformable surfaces
 * reported by the snow controller are mirrored into a list and re-raised as events.
 */
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Orchestrator.Plugins;
using TellaDor.SimulatorModes;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using FENVENIA.TreeSystem;
using FENVENIA.DeformableSurfaceCulling;

namespace Legacy.Culling
{
    public class CullingManager : IInitializeInScene, IFinalizeInExercise
    {
        [Inject]
        void Init(IOrchestrator orchestrator, IScenesLoaderPlugin scenes, ICoroutineService coroutineService, IVehicleService vehicleService, IBundleService bundleService, IEnvironmentComponents environmentComponents, ISimulatorModes simulatorModes)
        {
            this.bundleService = bundleService;
            this.orchestrator = orchestrator;
            this.scenes = scenes;
            this.coroutineService = coroutineService;
            this.vehicleService = vehicleService;
            _environmentComponents = environmentComponents;
            _simulatorModes = simulatorModes;

            // Both controllers are components on this GameObject, so destroying it in
            // FinalizeInExercise removes them too.
            manager = new GameObject("CullingManager");
            treeSystem = manager.AddComponent<TreeSystemController>();
            snowSystem = manager.AddComponent<SnowSystemController>();

            // The handler removes itself once it runs, so controller initialisation happens for
            // the first scene-ready notification only.
            scenes.OnPluginInitialized += OnSceneLoaded;

            // When both camera services are injected, only the PIPO one drives pivot changes,
            // because the second subscription requires pipoCameraService to be null.
            if (ObjectUtil.IsNotNull(pipoCameraService))
            {
                pipoCameraService.OnCameraPivotChanged += OnPivotChanged;
            }

            if (ObjectUtil.IsNull(pipoCameraService) && ObjectUtil.IsNotNull(cameraService))
            {
                //service contains the event to all cameras
                cameraService.OnCameraPivotChanged += OnPivotChanged;
            }

            SubscribeToFlow(this.orchestrator);
        }

        // Raised when the scene has been loaded
        void OnSceneLoaded(IOrchestratorPlugin plugin)
        {
            // Hooked before snowSystem.Init so that surfaces spawned during initialisation are
            // still recorded.
            snowSystem.OnSpawn += AddDeformableSurface;
            snowSystem.OnDestroy += RemoveDeformableSurface;
            treeSystem.Init();
            snowSystem.Init(bundleService);
            scenes.OnPluginInitialized -= OnSceneLoaded;
            // The first rebind needs camera GameObjects that may not exist yet.
            coroutineService.StartCoroutine(this, WaitForCamerasToBeCreated());
        }

        /// <summary>
        /// Polls once per frame for each present service until its camera exists. If neither
        /// service is injected, it calls ForceUpdate immediately.
        /// </summary>
        IEnumerator<float> WaitForCamerasToBeCreated()
        {
            if (ObjectUtil.IsNotNull(cameraService))
                while (ObjectUtil.IsNull(cameraService.MainLogicCamera))
                    yield return CoroutineUtils.WaitForTheNextFrame();

            if (ObjectUtil.IsNotNull(pipoCameraService))
                while (ObjectUtil.IsNull(pipoCameraService.PICamera))
                    yield return CoroutineUtils.WaitForTheNextFrame();

            ForceUpdate();
        }

        /// <summary>
        /// Stopping every coroutine of this owner cancels delayed SetCullingGroups runs, which will
        /// then never decrement the counter, so it is reset to zero. The rebind is then done as if
        /// a driving pivot change had happened for each present camera.
        /// </summary>
        void ForceUpdate()
        {
            //NOTE: this thing cant be done this way, cause it could figth with OnPivotChanged
            coroutineService.StopAllCoroutines(this);
            _pendingCullingGroups = 0;

            if (ObjectUtil.IsNotNull(cameraService))
                OnPivotChanged(cameraService.MainLogicCamera, null, TellaDor.Services.AWSCamera.PIVOT_TYPE.DRIVING);

            if (ObjectUtil.IsNotNull(pipoCameraService))
            {
                OnPivotChanged(pipoCameraService.POLogicCamera, null, TellaDor.Services.AWSCamera.PIVOT_TYPE.DRIVING);
            }
        }

        private void OnPivotChanged(ILogicCamera logicCamera, TellaDor.Services.AWSCamera.Pivot pivot, TellaDor.Services.AWSCamera.PIVOT_TYPE type)
        {
            // Counts runs that have started but not yet passed their delay.
            _pendingCullingGroups++;
            coroutineService.StartCoroutine(this, SetCullingGroups(logicCamera));
        }

        /// <summary>
        /// Both systems are cleared before the delay. Example: pivot changes at 0s and 0.5s give a
        /// count of 2. At 1.25s the first run binds and leaves the count at 1. At 1.75s the second
        /// run binds, reaches 0, and stops any remaining coroutines of this owner.
        /// </summary>
        private IEnumerator<float> SetCullingGroups(ILogicCamera logicCamera)
        {
            treeSystem.ClearSystem(true);
            snowSystem.ClearSystemPivotChanged();

            yield return CoroutineUtils.WaitForSeconds(1.25f);

            _pendingCullingGroups--;

            // A null camera or camera GameObject still consumes its count but binds nothing.
            if (logicCamera != null)
            {
                if (logicCamera.CameraGameObject != null)
                {
                    // Overwritten on each run, so only the most recent camera set is kept.
                    _cameras = logicCamera.CameraGameObject.GetComponentsInChildren<Camera>();

                    if (_cameras.Length != 0)
                        SetCullingGroups(_cameras);

                    if (_pendingCullingGroups <= 0)
                        coroutineService.StopAllCoroutines(this);
                }
            }
        }

        void SetCullingGroups(Camera[] cameras)
        {
            //Trees must be computed before water does
            foreach (Camera camera in cameras)
            {
                if (((LayerMask)camera.cullingMask).IsLayerInLayerMask(LayerMask.NameToLayer("G_Vegetation")))
                    treeSystem.SetCullingGroupForCamera(camera);
            }

            foreach (Camera camera in cameras)
            {
                if (((LayerMask)camera.cullingMask).IsLayerInLayerMask(LayerMask.NameToLayer("Water")))
                    snowSystem.SetCullingGroupForCamera(camera);
            }
        }

        /// <summary>
        /// Same two-pass layer filtering as SetCullingGroups, but registers the cameras as
        /// rearviews. Called from InitializeInScene.
        /// </summary>
        void SetCullingGroupsRearviews(Camera[] cameras)
        {
            foreach (Camera camera in cameras)
            {
                if (((LayerMask)camera.cullingMask).IsLayerInLayerMask(LayerMask.NameToLayer("G_Vegetation")))
                    treeSystem.SetCullingGroupForRearview(camera);
            }

            foreach (Camera camera in cameras)
            {
                if (((LayerMask)camera.cullingMask).IsLayerInLayerMask(LayerMask.NameToLayer("Water")))
                    snowSystem.SetCullingGroupForRearview(camera);
            }
        }

        /// <summary>
        /// There is no layer check here: every camera passed in is registered with the snow system.
        /// </summary>
        void SetCullingGroupsAdditional(Camera[] cameras)
        {
            foreach (Camera camera in cameras)
            {
                snowSystem.SetCullingGroupForAdditional(camera);
            }
        }

        /// <summary>
        /// Raised after the surface has been added to or removed from selfSavedDeformableSurfaces.
        /// </summary>
        public event Action<DeformableSurface> OnDeformableSurfaceSpawn;
        public event Action<DeformableSurface> OnDeformableSurfaceDestroy;
        
        List<DeformableSurface> selfSavedDeformableSurfaces = new List<DeformableSurface>();

        /// <summary>
        /// Returns the live list rather than a copy, so callers see later additions and removals.
        /// </summary>
        public List<DeformableSurface> CurrentDeformableSurfaces()
        {
            return selfSavedDeformableSurfaces;
        }

        void AddDeformableSurface(DeformableSurface deformableSurface)
        {
            selfSavedDeformableSurfaces.Add(deformableSurface);

            if (ObjectUtil.IsNotNull(OnDeformableSurfaceSpawn))
                OnDeformableSurfaceSpawn(deformableSurface);
        }

        void RemoveDeformableSurface(DeformableSurface deformableSurface)
        {
            // List.Remove drops only the first matching entry and does nothing if the surface is
            // absent.
            selfSavedDeformableSurfaces.Remove(deformableSurface);

            if (ObjectUtil.IsNotNull(OnDeformableSurfaceDestroy))
                OnDeformableSurfaceDestroy(deformableSurface);
        }

        public void InitializeInScene()
        {
            // Collects the Camera component from every RearviewCameras object found in the scene.
            _rearviewsCameras = Enumerable.ToArray(Enumerable.Select(GameObject.FindObjectsOfType<RearviewCameras>(), r => r.GetComponent<Camera>()));
            SetCullingGroupsRearviews(_rearviewsCameras);

            // The same condition is tested in FinalizeInExercise, so the unsubscribe matches this
            // subscribe.
            if (_simulatorModes.IsInstructorMode() && ObjectUtil.IsNotNull(_environmentComponents.DeformableSurfaceEnvironment))
                _environmentComponents.DeformableSurfaceEnvironment.OnDSReady += OnDSReady;

            // This also stops WaitForCamerasToBeCreated if it is still polling, because
            // ForceUpdate stops all coroutines of this owner.
            ForceUpdate();
        }

        private void OnDSReady()
        {
            //NOTE: el DS Additional cubre karts y tal, lo necesitamos para la nieve
            if (ObjectUtil.IsNotNull(_environmentComponents.DeformableSurfaceEnvironment))
            {
                _additionalCameras = new Camera[] { _environmentComponents.DeformableSurfaceEnvironment.AdditionalCamera };
                SetCullingGroupsAdditional(_additionalCameras);
            }
        }

        /// <summary>
        /// Reverses the subscriptions, empties the surface list, closes the snow system and
        /// destroys the holder GameObject.
        /// </summary>
        public void FinalizeInExercise()
        {
            vehicleService.OnCompletedSpawn -= ForceUpdate;
            snowSystem.OnSpawn -= AddDeformableSurface;
            snowSystem.OnDestroy -= RemoveDeformableSurface;

            if (_simulatorModes.IsInstructorMode() && ObjectUtil.IsNotNull(_environmentComponents.DeformableSurfaceEnvironment))
                _environmentComponents.DeformableSurfaceEnvironment.OnDSReady -= OnDSReady;

            selfSavedDeformableSurfaces.Clear();
            snowSystem.Close();

            // _rearviewsCameras is filled by InitializeInScene, which must have run first, since
            // it is not null-checked here.
            System.Array.Clear(_rearviewsCameras, 0, _rearviewsCameras.Length);
            _rearviewsCameras = null;

            // Additional cameras exist only if OnDSReady fired, so this array may still be null.
            if (ObjectUtil.IsNotNull(_additionalCameras))
            {
                System.Array.Clear(_additionalCameras, 0, _additionalCameras.Length);
                _additionalCameras = null;
            }

            GameObject.Destroy(manager);
        }

        GameObject manager;
        TreeSystemController treeSystem;
        SnowSystemController snowSystem;
        ICoroutineService coroutineService;
        IScenesLoaderPlugin scenes;
        IVehicleService vehicleService;
        IOrchestrator orchestrator;
        IBundleService bundleService;
        IEnvironmentComponents _environmentComponents;
        ISimulatorModes _simulatorModes;

        [Inject(Optional = true)]
        ISceneReplayService replayService;

        /// <summary>
        /// Optional services may stay null; every use checks them first.
        /// </summary>
        [Inject(Optional = true)]
        IAWSCameraService cameraService;

        [Inject(Optional = true)]
        IAWSPIPOCameraService pipoCameraService;

        Camera[] _cameras;
        int _pendingCullingGroups;
        Camera[] _rearviewsCameras;
        Camera[] _additionalCameras;

        /// <summary>
        /// Called from Init, so this instance receives both scene and exercise callbacks from the
        /// orchestrator.
        /// </summary>
        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeInitializeInScene(this);
            orchestrator.SubscribeFinalizeInExercise(this);
        }
    }
}
