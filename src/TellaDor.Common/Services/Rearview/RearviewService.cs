/*
 * Drives the vehicle's rearview mirrors for one exercise. InitializeInScene defers setup until the
 * vehicle is ready, or runs it at once in replay. Setup attaches or finds the mirror pivots, loads
 * the shared configuration asset, applies per-mirror camera settings to the rearviews registered
 * through AddRearview, and collects mirror materials and selection highlight meshes. Once ready,
 * Tick cycles the selected mirror on a button press, feeds two input axes to its camera, and
 * closes the popup after an idle timeout. SwitchLeftRearviews and SwitchRightRearviews toggle
 * mirror materials. FinalizeInScene releases render textures and clears the per-scene state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.CullingSystem;
using TellaDor.HUD;
using TellaDor.Log;
using TellaDor.Exceptions;
using TellaDor.SimulatorModes;
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;

namespace TellaDor.Services
{
    public class RearviewService : AbstractService, IRearviewService
    {
        private ISimulatorModes simMode;
        private IVehicleService vehicleService;
        private IVehicleFactoryService vehicleFactoryService;
        private IInputMapService inputmapService;

        IInputService inputService = null;
        private IGUIService _guiService = null;

        readonly string logTag = "RearviewService";

        /// <summary>
        /// Seconds the selection popup stays open with no axis input; CheckToHidePopup compares the
        /// elapsed Time.time against it.
        /// </summary>
        [Range(1, 5)] public float rearviewConfigurationPopupTimeout = 5f;

        /// <summary>
        /// Rearviews registered through AddRearview. LoadConfiguration sorts them by IdOrder, and
        /// that order is the cycle order used by OnNextCameraConf.
        /// </summary>
        private List<RearviewDescriptor> _rearviews = new List<RearviewDescriptor>();

        private GameObject _camera;

        private float _popupStartTime;

        private bool _checkForTimeout;

        /// <summary>
        /// Index into _rearviews of the last selected mirror. It starts at -1, so the first button
        /// press selects index 0.
        /// </summary>
        private int currentRearviewIndex = -1;

        /// <summary>
        /// RearviewDescriptors under the pivots, or in replay under the root of a descriptor found
        /// in the scene. It is only used to warn when fewer rearviews were registered.
        /// </summary>
        private RearviewDescriptor[] _initialRearviewsDescriptor;

        /// <summary>
        /// Mirror being adjusted while the popup is open. It is null when no mirror is selected,
        /// and then axis input reaches no mirror camera.
        /// </summary>
        private RearviewDescriptor currentRearview;

        private RearviewConfiguration _rearviewsConfigurations;

        /// <summary>
        /// Selection highlight meshes keyed by GameObject name; OnNextCameraConf looks up
        /// "Selection_" followed by the mirror's name.
        /// </summary>
        private Dictionary<string, SkinnedMeshRenderer> _selectionRearviewsDictionary = new Dictionary<string, SkinnedMeshRenderer>();

        private SkinnedMeshRenderer currentSeletionRearview;

        private List<SkinnedMeshRenderer> _rearviewsDescriptor = new List<SkinnedMeshRenderer>();

        /// <summary>
        /// Materials on mirror meshes whose name contains Left and whose shader is shaderUnlit;
        /// SwitchLeftRearviews drives their _State value.
        /// </summary>
        private List<Material> _leftMaterialRearview = new List<Material>();

        private List<Material> _rightMaterialRearview = new List<Material>();

        private List<Camera> rearviewCameras = new List<Camera>();

        private const string leftCons = "Left";
        private const string rightCons = "Right";

        private GameObject _rearviewPivots;

        private string shaderUnlit = "CustomShaders/DefaultUnlit";

        public RearviewService(
            ServiceHelper serviceHelper,
            IInputService inputService,
            IGUIService guiService,
            ISimulatorModes simMode,
            IVehicleService vehicleService,
            IVehicleFactoryService vehicleFactoryService,
            IInputMapService inputmapService) : base(serviceHelper)
        {
            this.inputService = inputService;
            _guiService = guiService;
            this.simMode = simMode;
            this.vehicleService = vehicleService;
            this.vehicleFactoryService = vehicleFactoryService;
            this.inputmapService = inputmapService;
        }

        public override event ServiceReady OnServiceReady;

        public override event ServiceInitializationFailed OnServiceFailed;

        public event Action<bool> OnRightSwitched;

        public event Action<bool> OnLeftSwitched;

        public List<RearviewDescriptor> Rearviews
        {
            get { return _rearviews; }
            set { _rearviews = value; }
        }

        public RearviewConfiguration RearviewsConfigurations
        {
            get { return _rearviewsConfigurations; }
            set { _rearviewsConfigurations = value; }
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // When CheckInstance returns true, the failure is reported as initialized twice and
            // setup stops.
            if (CheckInstance())
            {
                if (OnServiceFailed != null)
                    OnServiceFailed(this, (int)ServiceGroupError.Rearview, (int)RearviewServiceError.INITIALIZED_TWICE, string.Format(
    SERVICE_INITIALIZED_TWICE_ERRMSG, ServiceName));

                return;
            }
			// Replay sets up at once. Otherwise setup waits for the vehicle service's ready
			// callback, because the pivots, materials and selection meshes are read from the main
			// vehicle.
			if (simMode.IsReplayMode())
				InitiatizeOnVehicleReady();
			else
				vehicleService.SubscribeVehicleReady(InitiatizeOnVehicleReady);
        }


		void InitiatizeOnVehicleReady() {
			// Pivots come first because LoadConfiguration reads _initialRearviewsDescriptor, which
			// CreateRearviewPivots fills.
			CreateRearviewPivots();

			LoadConfiguration();

			// Outside replay, materials and selection meshes come from the main vehicle's
			// SelectionRearviewsDescriptor. Replay takes materials from the first descriptor found
			// in the scene and loads no selection meshes, so no highlight appears then.
			if (!simMode.IsReplayMode())
			{
				LoadRearviewsObjects();
				LoadSelectionRearviews();
			}

			if (simMode.IsReplayMode())
				LoadRearviewsObjectsReplay();

			IsServiceReady = true;
			if (OnServiceReady != null)
				OnServiceReady(this);
		}


		public void FinalizeInScene()
        {
            // Resets the per-scene state so a later InitializeInScene starts empty;
            // currentRearviewIndex returns to -1, so cycling restarts at the first mirror.
            _rearviewsConfigurations = null;
            _rearviews.Clear();
            currentRearviewIndex = -1;
            _selectionRearviewsDictionary.Clear();
            _selectionRearviewsDictionary = new Dictionary<string, SkinnedMeshRenderer>();
            _rearviewsDescriptor = null;
            _leftMaterialRearview.Clear();
            _leftMaterialRearview = new List<Material>();
            _rightMaterialRearview.Clear();
            _rightMaterialRearview = new List<Material>();
            rearviewCameras.Clear();
            rearviewCameras = new List<Camera>();

            // Pivots are only instantiated outside replay. Each descriptor's render texture is
            // released before the pivots are destroyed, since destroying the objects does not by
            // itself free the texture's GPU memory.
            if (_rearviewPivots != null)
            {
                _rearviewPivots.transform.SetParent(null);
                RearviewDescriptor[] rearviews = _rearviewPivots.GetComponentsInChildren<RearviewDescriptor>();
                for (int i = 0; i < rearviews.Length; i++)
                {
                    rearviews[i].targetRenderTexture.Release();
                    rearviews[i].targetRenderTexture = null;
                }
                GameObject.Destroy(_rearviewPivots);
            }
            _rearviewPivots = null;
        }

        private void LoadSelectionRearviews()
        {
            List<SkinnedMeshRenderer> selectionRearviews = vehicleService.MainVehicle.GetComponentInVehicle<SelectionRearviewsDescriptor>().selectionRearviews;
            foreach (SkinnedMeshRenderer srd in selectionRearviews)
            {
                // Duplicate names keep the first mesh, because Add would throw on a repeated key.
                if (!_selectionRearviewsDictionary.ContainsKey(srd.name))
                    _selectionRearviewsDictionary.Add(srd.name, srd);
            }
        }

        private void LoadRearviewsObjects()
        {
            _rearviewsDescriptor = vehicleService.MainVehicle.GetComponentInVehicle<SelectionRearviewsDescriptor>().rearviewsObjects;
            LoadRearviews();
        }

        private void LoadRearviewsObjectsReplay()
        {
            _rearviewsDescriptor = GameObject.FindObjectOfType<SelectionRearviewsDescriptor>().rearviewsObjects;
            LoadRearviews();
        }

        private void LoadRearviews()
        {
            for (int i = 0; i < _rearviewsDescriptor.Count; i++)
            {
                SkinnedMeshRenderer rearview = _rearviewsDescriptor[i];
                // A name containing both Left and Right counts as left, because that test comes
                // first.
                if (rearview.name.Contains(leftCons))
                {
                    for (int j = 0; j < rearview.sharedMaterials.Length; j++)
                    {
                        //Nos aseguramos de que no tenemos materiales null (que se perderia la referencia en el indice)
                        if (ObjectUtil.IsNull(rearview.sharedMaterials[j]))
                        {
                            Debug.LogError("Hay materiales nulos en " + rearview.name);
                            continue;
                        }
                        // Only materials using the unlit mirror shader are collected; other
                        // materials on the same mesh are untouched by the switch methods.
                        if (rearview.sharedMaterials[j].shader.name == shaderUnlit)
                            _leftMaterialRearview.Add(rearview.sharedMaterials[j]);
                    }
                }
                else if (rearview.name.Contains(rightCons))
                {
                    for (int j = 0; j < rearview.sharedMaterials.Length; j++)
                    {
                        //Nos aseguramos de que no tenemos materiales null (que se perderia la referencia en el indice)
                        if (ObjectUtil.IsNull(rearview.sharedMaterials[j]))
                        {
                            Debug.LogError("Hay materiales nulos en " + rearview.name);
                            continue;
                        }
                        if (rearview.sharedMaterials[j].shader.name == shaderUnlit)
                            _rightMaterialRearview.Add(rearview.sharedMaterials[j]);
                    }
                }
            }
            

        }

        private void CreateRearviewPivots()
        {
            if (simMode.IsReplayMode())
            {
                RearviewDescriptor rearviewDescriptor = GameObject.FindObjectOfType<RearviewDescriptor>();
                // Replay finds any RearviewDescriptor, climbs to its root object and takes every
                // descriptor beneath it; no pivots are instantiated, so _rearviewPivots stays
                // null.
                _initialRearviewsDescriptor = GameObjectUtils.FindRootParent(rearviewDescriptor.gameObject).GetComponentsInChildren<RearviewDescriptor>();
            }
            else
            {
                _rearviewPivots = vehicleFactoryService.MotorVehicleFactory.InstantiateRearviewPivots();

                HandlebarDescriptor handlebarDescriptor = vehicleService.MainVehicle.Model3D.GetComponent<HandlebarDescriptor>();

                // Pivots go under the handlebar, with local position and rotation reset, when the
                // model has one; otherwise they go directly under the vehicle.
                if (handlebarDescriptor == null)
                    vehicleService.MainVehicle.AddChild(_rearviewPivots.transform);
                else
                    TransformUtils.AddChildAndResetItsLocalPositionAndRotation(handlebarDescriptor.handlebar, _rearviewPivots.transform);

                _initialRearviewsDescriptor = _rearviewPivots.GetComponentsInChildren<RearviewDescriptor>();
            }



        }

        void LoadConfiguration()
        {
            _rearviewsConfigurations = Resources.Load<ScriptableObject>("RearviewsConfigurations") as RearviewConfiguration;

            // Only a shortfall is warned about; more registered rearviews than descriptors passes
            // without a warning.
            if (_initialRearviewsDescriptor.Length > _rearviews.Count)
            {
                logger.LogWarning(logTag, "El numero de descriptores de retrovisores en el componenete Rearviews no se corresponde con los retrovisores añadidos a la lista");
            }

            //Ordena la lista en orden ascendente
            _rearviews = _rearviews.OrderBy(x => x.IdOrder).ToList();

            // Cameras are configured in IdOrder, so GetRearviewCameras lists them in the same
            // order as the selection cycle.
            for (int i = 0; i < _rearviews.Count; i++)
            {
                SetConfigurationRearview(_rearviews[i]);
            }
        }


        public void Tick()
        {
            if (!IsServiceReady) return;

            // A press selects the next mirror. While the popup is pending, the Camera input map
            // stays disabled until CheckToHidePopup re-enables it.
            if (inputService.GetButtonDown(246))
            {
                OnNextCameraConf();
                if (_checkForTimeout)
                    inputmapService.SetMapEnabled("Camera", false);
            }
            if (currentRearview != null)
            {
                RearviewCameras rearviewCameras = currentRearview.RearviewCamera;
                float axisH = 0f;
                float axisV = 0f;

                axisV = inputService.GetAxis(245);
                axisH = inputService.GetAxis(244);

                rearviewCameras.SetInput(axisH, axisV);

                // Any nonzero axis restarts the timeout. For example, with the 5 s default, input
                // last seen at t=10 keeps the popup open until t=15.
                if (axisH != 0 || axisV != 0) _popupStartTime = Time.time;
            }

            if (_checkForTimeout)
                CheckToHidePopup();
        }

        private void OnNextCameraConf()
        {
            if (_rearviews.Count == 0) return;

            // Wraps around: with three rearviews the index goes -1, 0, 1, 2, 0.
            currentRearviewIndex = (currentRearviewIndex + 1) % _rearviews.Count;
            // The previous camera is deactivated and its highlight hidden before switching, so the
            // previous mirror stops taking input.
            if (ObjectUtil.IsNotNull(currentRearview))
                currentRearview.RearviewCamera.DeActivate();

            if (ObjectUtil.IsNotNull(currentSeletionRearview))
                currentSeletionRearview.gameObject.SetActive(false);

            currentRearview = _rearviews[currentRearviewIndex];

            if (ObjectUtil.IsNotNull(currentRearview))
            {
                _popupStartTime = Time.time;
                _checkForTimeout = true;
                currentRearview.RearviewCamera.Activate();
                // TryGetValue writes null into currentSeletionRearview when no highlight exists,
                // so the next switch skips hiding one.
                if (_selectionRearviewsDictionary.TryGetValue("Selection_" + currentRearview.name, out currentSeletionRearview))
                    currentSeletionRearview.gameObject.SetActive(true);

            }

            // The popup has autoClose off and stays open until CheckToHidePopup closes it.
            PopUpData popup = ScriptableObject.CreateInstance<PopUpData>();
            popup.message = currentRearview.DescriptionKey;
            popup.autoClose = false;
            popup.hideScreenOnShow = false;
            _guiService.ShowPopup(popup, "DefaultBlockSmallPopupPrefab", POPUP_CLOSE_MODE.LAST);
        }

        private void CheckToHidePopup()
        {
            // After the timeout the popup closes, camera input is re-enabled and the selection
            // ends. currentRearviewIndex is kept, so the next press continues with the following
            // mirror.
            if (Time.time - _popupStartTime >= rearviewConfigurationPopupTimeout)
            {
                _guiService.CloseLastPopup();
                inputmapService.SetMapEnabled("Camera", true);
                currentRearview = null;
                _checkForTimeout = false;
                if (ObjectUtil.IsNotNull(currentSeletionRearview))
                {
                    currentSeletionRearview.gameObject.SetActive(false);
                    currentSeletionRearview = null;
                }

            }
        }

        public void Dispose()
        {
        }

        public void OnExerciseEndInScene()
        {
            // Stops Tick from handling input once the exercise ends; the rest of the state stays
            // until FinalizeInScene.
            IsServiceReady = false;
        }

        public void AddRearview(RearviewDescriptor rearviewDescriptor)
        {
            try
            {
                _rearviews.Add(rearviewDescriptor);
            }
            catch (Exception)
            {
                // Failures are reported as ADD_REARVIEW_FAILED and logged instead of being
                // rethrown.
                string reason = "Add RearviewCamera to list failed";
                if (ObjectUtil.IsNotNull(OnServiceFailed))
                {
                    OnServiceFailed(this, (int)ServiceGroupError.Rearview, (int)RearviewServiceError.ADD_REARVIEW_FAILED, reason);
                }

                logger.LogError(logTag, reason);
            }
        }

        void SetConfigurationRearview(RearviewDescriptor rearviewDescriptor)
        {
            // The camera is recorded even if configuring it below fails, so GetRearviewCameras
            // includes it either way.
            Camera rearview = rearviewDescriptor.GetComponentInChildren<Camera>();
            rearviewCameras.Add(rearview);
            RearviewConfiguration.Sets configurationId = null;

            // The first set whose ConfigurationId matches IdConfig wins. With no match,
            // configurationId stays null, the first property read throws, and the catch reports
            // CONFIGURATION_FAILED.
            for (int i = 0; i < _rearviewsConfigurations.SetsRearviews.Count; i++)
            {
                if (rearviewDescriptor.IdConfig == _rearviewsConfigurations.SetsRearviews[i].ConfigurationId)
                {
                    configurationId = RearviewsConfigurations.SetsRearviews[i];
                    break;
                }

            }

            try
            {
                rearview.cullingMask = configurationId.CullingMask;
                rearview.layerCullDistances = configurationId.CullDistances.cullDistances;
                rearview.fieldOfView = configurationId.Fov;
                rearview.nearClipPlane = configurationId.Near;
                rearview.farClipPlane = configurationId.Far;
                // Cálculo Culling
				if (rearviewDescriptor.IsCullingRearview)
				{
					// Culling mirrors get a CullingCamera in fixed override mode with seven
					// hard-coded distances rather than values from the configuration asset.
					CullingCamera rearviewCullingScript = rearview.gameObject.AddComponent<CullingCamera>();
					rearviewCullingScript.cullingDistances = new float[] { 15, 30, 50, 100, 150, 200, 300 };
					rearviewCullingScript.overrideMode = CullingCamera.OverrideDistance.Fixed;
                }
            }
            catch (Exception)
            {
                string reason = "Set configuration RearviewCamera failed. Configuration is null";
                if (ObjectUtil.IsNotNull(OnServiceFailed))
                {
                    OnServiceFailed(this, (int)ServiceGroupError.Rearview, (int)RearviewServiceError.CONFIGURATION_FAILED, reason);
                }

                logger.LogWarning(logTag, reason);
            }
        }

        public RearviewConfiguration GetConfigurations()
        {
            return RearviewsConfigurations;
        }

        public void SwitchLeftRearviews(bool state)
        {
            foreach (var material in _leftMaterialRearview)
            {
                // A true state writes 0 and a false state writes 1 to _State on each collected
                // material. These are shared materials, so every renderer using them changes.
                material.SetFloat("_State", state ? 0 : 1);
            }

            // Listeners are told after the materials have changed.
            if(ObjectUtil.IsNotNull(OnLeftSwitched))
                OnLeftSwitched(state);
        }

        public void SwitchRightRearviews(bool state)
        {
            foreach (var material in _rightMaterialRearview)
            {
                material.SetFloat("_State", state ? 0 : 1);
            }

            if (ObjectUtil.IsNotNull(OnRightSwitched))
                OnRightSwitched(state);
        }

        public List<Camera> GetRearviewCameras()
        {
            // Returns the live list, so callers holding it see it emptied by FinalizeInScene.
            return rearviewCameras;
        }

    }
}
