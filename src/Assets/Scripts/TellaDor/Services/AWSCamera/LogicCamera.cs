/*
 * Builds and drives a rig of Unity cameras grouped by layer type (environment, global, passenger)
 * under the "Cameras" child, with behaviour changes routed through a PlayMaker FSM on the same
 * object. Awake caches the FSM variables, child roots and sibling components, then the Zenject
 * Init stores templates and services, instantiates one layer object per configured layer and lays
 * out field of view, rotation, display and viewport either from vehicle camera data or from the
 * display dimensions. The cameraDictionary and InstancedCameras hold the created cameras and are
 * filled only by InstanceCameras, so every camera query and effect call needs Init to have run
 * first. Later render-mode or environment changes reuse the existing cameras: layers named in the
 * setting are re-enabled and reconfigured, the rest are switched off, and the layout is
 * recomputed. OnDestroy unsubscribes from the environment service and destroys every instanced
 * camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using HutongGames.PlayMaker;
using Perception;
using TellaDor.Log;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
	/// <summary>
	/// Awake expects a PlayMakerFSM and a CameraPerceptionController on this object and children
	/// named "Cameras" and "Canvas"; a missing FSM or perception controller throws on first use.
	/// </summary>
	public class LogicCamera : MonoBehaviour, ILogicCamera
	{
		private int index = 0;
		/// <summary>
		/// InstanceCameras adds the three layer-type keys, and each list then holds the Camera
		/// components created for that type in creation order; before that the indexer throws
		/// because the keys are absent, and after DestroyLogicCamera the field is null.
		/// </summary>
		private Dictionary<LOGIC_CAMERA_LAYER_TYPE, List<Camera>> cameraDictionary = new Dictionary<LOGIC_CAMERA_LAYER_TYPE, List<Camera>>(4);
		/// <summary>
		/// Keeps the audio listener on a single camera across all layers: once CreateLayer sets it,
		/// no later camera gets one until DestroyLogicCamera resets it.
		/// </summary>
		private bool audioListenerHasBeenAdded = false;

		/// <summary>
		/// Name of the FSM bool that EnableBehaviourUpdates reads and writes.
		/// </summary>
		private const string ENABLE_BEHAVIOURS = "EnableBehaviours";
		//Behaviour Templates
		private GameObject _environmentCameraTemplate;
		/// <summary>
		/// Prefabs chosen by CreateCameraForLayer according to layer type, assigned in Init.
		/// </summary>
		private GameObject _globalCameraTemplate;
		private GameObject _passengerCameraTemplate;

		private IGlobalCameraService globalCameraService;
		/// <summary>
		/// Stays null when the container has no binding for this service.
		/// </summary>
		[InjectOptional]
		private IAWSCameraService cameraService;
		private VehicleDynamics.IVehicleService vehicleService;
		private EnvironmentService.IEnvironmentService environmentService;
		private IContextService contextService;

		public CameraVehicleData[] configs;
		
		/// <summary>
		/// Set in Awake from a CameraPerceptionController component on this object.
		/// </summary>
		public Perception.ICameraPerceptionController PerceptionController { get; private set; }

		private Collider cameraCollider;
		public Collider CameraCollider { get { return cameraCollider; } }

		private static IExtendedLogger logger = LogManager.Instance.GetLogger();
		private static string logTag = "LogicCamera";

		private UserBehavior _userBehavior;

		/// <summary>
		/// Every camera GameObject instantiated by CreateLayer across all layers. The
		/// delayed-enable coroutines read the field directly, so they keep waiting while it is null
		/// or empty.
		/// </summary>
		private List<GameObject> _instancedCameras;
		private List<GameObject> InstancedCameras
		{
			get { return _instancedCameras ?? (_instancedCameras = new List<GameObject>()); }
			set { _instancedCameras = value; }
		}

		public GameObject CameraGameObject { get { return gameObject; } }

		private Transform _camerasRoot;
		private GameObject _canvasRoot;

		private LogicCameraSetting _setting;
		public LogicCameraSetting Setting { get { return _setting; } }

		/// <summary>
		/// FSM handles cached once in Awake so ChangeBehaviour can write the target, pivot and data
		/// before sending the event.
		/// </summary>
		private PlayMakerFSM _FSM;
		private FsmGameObject _targetVar;
		private FsmGameObject _pivotVar;
		private FsmObject _behaviourDataVar;

		/// <summary>
		/// ToArray returns a copy, so callers cannot change the dictionary's lists.
		/// </summary>
		public Camera[] EnvironmentCameras { get { return cameraDictionary[LOGIC_CAMERA_LAYER_TYPE.LAYER_ENVIRONMENT].ToArray(); } }

		public Camera[] GlobalCameras { get { return cameraDictionary[LOGIC_CAMERA_LAYER_TYPE.LAYER_GLOBAL].ToArray(); } }

		public Camera[] PassengerCameras { get { return cameraDictionary[LOGIC_CAMERA_LAYER_TYPE.LAYER_PASSENGER].ToArray(); } }

		public AWSCamera.ICameraBehaviourData CurrentBehaviour { get; private set; }

		/// <summary>
		/// Looks up the FSM bool "EnableInputs" on every access; the FSM must already be cached by
		/// Awake.
		/// </summary>
		public bool EnableFreeCameraInputEvents
		{
			get { return _FSM.FsmVariables.GetFsmBool("EnableInputs").Value; }
			set { _FSM.FsmVariables.GetFsmBool("EnableInputs").Value = value; }
		}

		public bool EnableBehaviourUpdates
		{
			get { return _FSM.FsmVariables.GetFsmBool(ENABLE_BEHAVIOURS).Value; }
			set { _FSM.FsmVariables.GetFsmBool(ENABLE_BEHAVIOURS).Value = value; }
		}

		private Transform CamerasRoot
		{
			// Lazy lookup, so the root is found again after the field has been cleared.
			get { return _camerasRoot ?? (_camerasRoot = TransformUtils.FindChildByName(transform, "Cameras")); }
			set { _camerasRoot = value; }
		}

		private GameObject CanvasRoot
		{
			get { return _canvasRoot ?? (_canvasRoot = TransformUtils.FindChildByName(transform, "Canvas").gameObject); }
			set { _canvasRoot = value; }
		}
        
		/// <summary>
		/// Caches components and child roots; the perception controller is initialised here before
		/// any camera exists.
		/// </summary>
		private void Awake()
		{
			_FSM = GetComponent<PlayMakerFSM>();
			// Lets FSM actions receive LateUpdate callbacks.
			_FSM.Fsm.HandleLateUpdate = true;
			
			_targetVar = _FSM.FsmVariables.GetFsmGameObject("BehaviourTarget");
			_pivotVar = _FSM.FsmVariables.GetFsmGameObject("BehaviourPivot");
			_behaviourDataVar = _FSM.FsmVariables.GetFsmObject("BehaviourData");

			// Filled eagerly so the lazy getters only search again after their fields are cleared.
			_camerasRoot = TransformUtils.FindChildByName(transform, "Cameras");
			_canvasRoot = TransformUtils.FindChildByName(transform, "Canvas").gameObject;

			PerceptionController = GetComponent<CameraPerceptionController>();
			PerceptionController.Init();

			cameraCollider = GetComponent<Collider>();

			_userBehavior = GetComponent<UserBehavior>();
		}

		/// <summary>
		/// Injection entry point that builds the whole rig; the setting is read at once by
		/// InstanceCameras and ConfigureCameras.
		/// </summary>
		[Inject]
		private void Init(IGlobalCameraService iGlobalCameraService, VehicleDynamics.IVehicleService iVehicleService, EnvironmentService.IEnvironmentService iEnvironmentService, IContextService iContextService, 
			[InjectOptional] LogicCameraSetting setting, 
			[Inject(Id = "environmentCameraTemplate")] GameObject environmentCameraTemplate,
			[Inject(Id = "globalCameraTemplate")] GameObject globalCameraTemplate,
			[Inject(Id = "passengerCameraTemplate")] GameObject passengerCameraTemplate,
			[Inject(Id = "CamParams")] CamParams camParams)
		{
			_setting = setting;

			_environmentCameraTemplate = environmentCameraTemplate;
			_globalCameraTemplate = globalCameraTemplate;
			_passengerCameraTemplate = passengerCameraTemplate;

			globalCameraService = iGlobalCameraService;
			vehicleService = iVehicleService;
			environmentService = iEnvironmentService; 
			contextService = iContextService;

			// Order matters: InstanceCameras creates the layer children and fills
			// cameraDictionary, and ConfigureCameras then walks CamerasRoot children by index.
			InstanceCameras(setting);
			ConfigureCameras(setting);

			// User behaviour effects run only when camParams.userBehavior is set and isPI is not;
			// otherwise the component is stripped from the environment cameras. Both branches
			// iterate EnvironmentCameras, so they must follow InstanceCameras.
			if(camParams.userBehavior && !camParams.isPI) InitUserBehaviorEffects();
            else RemoveUserBehavior();

            // Undone in DestroyLogicCamera.
            environmentService.OnEnvConfiguration += OnEnvironmentConfiguration;
		}
		
		/// <summary>
		/// A null behaviour is logged and leaves the current behaviour. Target and pivot are
		/// written only when non-null, so earlier FSM values remain otherwise. The FSM event name
		/// is the enum value's ToString and must match an event defined in the FSM.
		/// </summary>
		public void ChangeBehaviour(AWSCamera.ICameraBehaviourData behaviour)
		{
			if (behaviour == null)
			{
				logger.LogError(logTag, "Camera Behaviour is null. Cannot change camera behaviour");
				return;
			}
            
			// The cast throws InvalidCastException unless the behaviour data derives from
			// UnityEngine.Object.
			_behaviourDataVar.Value = (UnityEngine.Object)behaviour;
            
			if(behaviour.Target != null)
				_targetVar.Value = behaviour.Target;

			if(behaviour.Pivot != null)
				_pivotVar.Value = behaviour.Pivot.gameObject;

            _FSM.SendEvent(behaviour.Behaviour.ToString());

			CurrentBehaviour = behaviour;
		}

		/// <summary>
		/// Applies the offsets of the chosen pivot type as this object's local position and
		/// rotation relative to its parent.
		/// </summary>
		public void ChangePivot(AWSCamera.Pivot pivot, AWSCamera.PIVOT_TYPE type)
		{
			AWSCamera.PivotTypeIsUsed pivotType = pivot.GetPivotTypeInfo(type);

			transform.localPosition = pivotType.PositionOffset;
			transform.localEulerAngles = pivotType.RotationOffset;
		}

		public void ChangeRenderMode(LogicCameraSetting setting, Action<ILogicCamera> changeRenderModeCompleteAction)
		{
			// Ignores calls while cameras are being rebuilt; ConfigureNewCameraSettings clears the
			// flag before the callback runs, and the callback is invoked synchronously with this
			// instance.
			if(isCreatingCameras) return;
			isCreatingCameras = true;

			ConfigureNewCameraSettings(setting);

			if(changeRenderModeCompleteAction != null)
				changeRenderModeCompleteAction(this);
		}

		/// <summary>
		/// Reuses the existing instanced cameras instead of creating new ones.
		/// </summary>
		private void ConfigureNewCameraSettings(LogicCameraSetting setting)
		{
			//Let's do that! we are not creating cameras again but we need to configures the exisisting ones from the top of the class variable InstancedCameras
			var settedLayer = new Dictionary<LOGIC_CAMERA_LAYER_TYPE, bool>(3);
			// One entry per layer type, set to true by EnableCameras for each type the new setting
			// names.
			settedLayer.Add(LOGIC_CAMERA_LAYER_TYPE.LAYER_ENVIRONMENT, false);
			settedLayer.Add(LOGIC_CAMERA_LAYER_TYPE.LAYER_GLOBAL, false);
			settedLayer.Add(LOGIC_CAMERA_LAYER_TYPE.LAYER_PASSENGER, false);

			for(var i = 0; i < setting.CameraLayersWithNumber.Count; i++)
			{

				var cameraLayer = setting.CameraLayersWithNumber[i].layer;
				EnableCameras(setting, cameraLayer, settedLayer);
			}
			
			// Layer types the new setting does not name are switched off entirely before the
			// layout is recomputed. _setting is stored last so OnEnvironmentConfiguration replays
			// this setting.
			DeactivatedCameras(settedLayer);
			ConfigureCameras(setting);

			isCreatingCameras = false;
			_setting = setting;
		}

		/// <summary>
		/// Uses the setting's overall NumberOfCameras as the cut-off: with five cameras of this
		/// type and NumberOfCameras 3, indices 0 to 2 stay active and are reconfigured, and 3 and 4
		/// are deactivated. Two layers with the same type both work on the same list.
		/// </summary>
		private void EnableCameras(LogicCameraSetting setting, LogicCameraLayer layer, Dictionary<LOGIC_CAMERA_LAYER_TYPE, bool> settedLayer)
		{
			var cameras = setting.NumberOfCameras;
			var instancedCameras = cameraDictionary[layer.LayerType];
			settedLayer[layer.LayerType] = true;
			
			for (int i = 0; i < instancedCameras.Count; i++)
			{
				bool enabled = (i < cameras);
				instancedCameras[i].gameObject.SetActive(enabled);
				
				if (enabled)
				{
					ConfigureUnityCameraSetting(layer, instancedCameras[i].gameObject);
				}
			}
		}

		/// <summary>
		/// Deactivates every camera of each layer type still marked false.
		/// </summary>
		private void DeactivatedCameras(Dictionary<LOGIC_CAMERA_LAYER_TYPE, bool> settedLayers)
		{
			foreach (var layer in settedLayers)
			{
				if (!layer.Value)
				{
					foreach (var c in cameraDictionary[layer.Key])
						c.gameObject.SetActive(false);
				}
			}
		}

		public void EnableInstancedCameras(bool enable)
		{
			// Runs as a coroutine so callers may ask before the cameras exist.
			StartCoroutine(DelayedEnableCameras(enable));
		}

		/// <summary>
		/// Polls at the end of each frame until at least one camera is instanced, waits one more
		/// frame, then toggles one camera per frame because of the yield after each.
		/// </summary>
		IEnumerator DelayedEnableCameras(bool enable)
		{
			//this is a fix to await until cameras are created for Escaneo Traffic Light
			while(_instancedCameras == null || !(_instancedCameras.Count > 0)) yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			Debug.Log(">>>>>>>>>>>>>>>>>> ENABLE CAMERAS = " + enable);

			foreach(var camera in _instancedCameras)
			{
				Debug.Log("Enabling " + camera.gameObject.name);
				camera.SetActive(enable);
				Debug.Log("done");
				yield return null;
			}
		}

		public void EnableInstancedCamerasWithLayer(bool enable, string layer) {
			StartCoroutine(DelayedEnableCamerasWithLayer(enable, layer));
		}

		/// <summary>
		/// Same wait but without the extra frame, and all matching cameras are toggled in one
		/// frame.
		/// </summary>
		IEnumerator DelayedEnableCamerasWithLayer(bool enable, string layer)
		{
			while(_instancedCameras == null || !(_instancedCameras.Count > 0)) yield return new WaitForEndOfFrame();
			Debug.Log(">>>>>>>>>>>>>>>>>> ENABLE CAMERAS WITH LAYER: " + layer + " = " + enable);
			foreach(var camera in _instancedCameras)
			{
				// A null or empty layer name toggles nothing; otherwise only cameras whose culling
				// mask contains the named layer change. Each instanced object must carry a Camera
				// component.
				if (ObjectUtil.IsNotNull(layer) && !layer.Equals("") && LayerMaskExtensions.IsLayerInLayerMask(camera.gameObject.GetComponent<Camera>().cullingMask, LayerMask.NameToLayer(layer))){
					camera.SetActive (enable);
				}
			}
		}

		/// <summary>
		/// Unsubscribes first so an environment event cannot reconfigure cameras that are being
		/// destroyed.
		/// </summary>
		private void DestroyLogicCamera()
		{
			audioListenerHasBeenAdded = false;
            environmentService.OnEnvConfiguration -= OnEnvironmentConfiguration;
			
			//Destroy InstancedCameras. We just get our existing instances and force their destroy in case of if you want to regenerate the cameras and not disable
			for(int i = 0; i < InstancedCameras.Count; i++)
			{
				Destroy(InstancedCameras[i]);
			}

			InstancedCameras.Clear();
			// Clearing the field lets the lazy getter start a fresh list.
			InstancedCameras = null;

			cameraDictionary.Clear();
			// After this the EnvironmentCameras, GlobalCameras and PassengerCameras properties
			// throw until the dictionary is replaced.
			cameraDictionary = null;
			// Iterates backwards because DestroyImmediate removes the child at once and shifts
			// later indices; outside the editor Destroy is deferred to the end of the frame.
			for(int i = (CamerasRoot.childCount - 1); i >= 0; i--)
			{
				if (Application.isEditor) DestroyImmediate(CamerasRoot.GetChild(i).gameObject);
				else Destroy(CamerasRoot.GetChild(i).gameObject);
			}
		}

		/// <summary>
		/// Guards ChangeRenderMode against overlapping rebuilds.
		/// </summary>
		private bool isCreatingCameras;

		/// <summary>
		/// Waits until CamerasRoot has no children, since deferred Destroy leaves them for a frame,
		/// then four more frames, before rebuilding, configuring, invoking the callback and
		/// clearing the flag.
		/// </summary>
		private IEnumerator DelayedInstanceCameras(LogicCameraSetting setting, Action<ILogicCamera> changeRenderModeCompleteAction)
		{

			while(CamerasRoot.childCount > 0)
				yield return new WaitForEndOfFrame();

			for (int i = 0; i < 4; i++)
			{
				yield return null;
			}

			// InstanceCameras adds the three keys with Add, which throws if they are already
			// present, so the dictionary must be empty here.
			InstanceCameras(setting);
			ConfigureCameras(setting);

			if(changeRenderModeCompleteAction != null)
				changeRenderModeCompleteAction(this);

			isCreatingCameras = false;
		}

		/// <summary>
		/// Only waits two seconds of scaled time.
		/// </summary>
		private IEnumerator DelayedFadeOut()
		{
			yield return new WaitForSeconds(2.0f);
		}

		/// <summary>
		/// Creates one layer object per entry in CameraLayersWithNumber, each with that entry's own
		/// camera count.
		/// </summary>
		private void InstanceCameras(LogicCameraSetting setting)
		{
			if(setting.IncludeAudioSource && !audioListenerHasBeenAdded) audioListenerHasBeenAdded = false;

			// Add throws ArgumentException on a key already present, so this can run only once per
			// dictionary.
			cameraDictionary.Add(LOGIC_CAMERA_LAYER_TYPE.LAYER_ENVIRONMENT, new List<Camera>());
			cameraDictionary.Add(LOGIC_CAMERA_LAYER_TYPE.LAYER_GLOBAL, new List<Camera>());
			cameraDictionary.Add(LOGIC_CAMERA_LAYER_TYPE.LAYER_PASSENGER, new List<Camera>());

			_setting = setting;

			for(int i = 0; i < setting.CameraLayersWithNumber.Count; i++)
			{
				var cameraLayer = setting.CameraLayersWithNumber[i].layer;
				var numberOfCameras = setting.CameraLayersWithNumber[i].numberOfCameras;
				
				CreateLayer(null, cameraLayer, numberOfCameras, setting.IncludeAudioSource, setting.AudioSourcePosition, setting.PositionsToUse);
			}
		}

		/// <summary>
		/// The layer object is parented to CamerasRoot with an identity local transform. Its child
		/// index equals the entry index only while CamerasRoot was empty beforehand, which
		/// ConfigureCameras relies on through GetChild.
		/// </summary>
		private void CreateLayer(LogicCameraLayer parentLayer, LogicCameraLayer cameraLayer, int numberOfCameras, bool includeAudioSource, ScreenConfiguration.ScreenPosition audioPosition, List<ScreenConfiguration.ScreenPosition> positionsToUse)
		{
			GameObject layer = new GameObject(string.Format("Layer_{0}", cameraLayer.Id));
			layer.transform.SetParent(CamerasRoot, false);
			TransformUtils.ResetLocalTransform(layer.transform);

			for(int i = 0; i < numberOfCameras; i++)
			{
				GameObject camera = CreateCameraForLayer(cameraLayer.LayerType, string.Format("Camera_{0}", i), layer.transform);
				InstancedCameras.Add(camera);

				camera.SetActive(true);
				Camera unityCamera = ConfigureUnityCameraSetting(cameraLayer, camera);

				// The null-conditional call initialises jitter only when the template carries an
				// AdaptativeJitter.
				unityCamera.GetComponent<AdaptativeJitter>()?.Initialize(vehicleService);

				if(cameraLayer.FlareLayer)
					camera.AddComponent<FlareLayer>();

				// The listeners go on the first camera whose position matches the audio position,
				// and only for indices inside positionsToUse. With positions [Left, Main, Right]
				// and audio on Main, camera 1 of the first layer that includes audio gets both
				// listeners.
				if (!audioListenerHasBeenAdded & includeAudioSource && i < positionsToUse.Count && positionsToUse[i] == audioPosition) //this fix problem when too many cameras
				{
                    audioListenerHasBeenAdded = true;
					camera.AddComponent<AkAudioListener>();
					camera.AddComponent<AudioListener>();
				}
				// Indices past the positions list fall back to its first entry: with four cameras
				// and three positions, camera 3 uses position 0.
				ConfigureEnviroSkyCameras(camera, cameraLayer.LayerType, i >= positionsToUse.Count ? positionsToUse.First() : positionsToUse[i]);

				cameraDictionary[cameraLayer.LayerType].Add(unityCamera);
			}
		}

		/// <summary>
		/// Only environment-layer cameras are touched. Main and Eyes cameras are tagged
		/// "MainCameraEnviro"; any other position gets an EnviroAdditionalCamera unless the service
		/// is the debug environment service.
		/// </summary>
		private void ConfigureEnviroSkyCameras(GameObject cam, LOGIC_CAMERA_LAYER_TYPE cameraLayer, ScreenConfiguration.ScreenPosition positionsToUse)
		{
			if(!cameraLayer.Equals(LOGIC_CAMERA_LAYER_TYPE.LAYER_ENVIRONMENT)) return;
			switch (positionsToUse) {
				case ScreenConfiguration.ScreenPosition.Main:
					cam.tag = "MainCameraEnviro";
					break;
				case ScreenConfiguration.ScreenPosition.Eyes:
					cam.tag = "MainCameraEnviro";
				break;
				default:
					bool hasNoEnviroService = environmentService is EnvironmentService.DebugEnvironmentService;
					if (!hasNoEnviroService) cam.AddComponent<EnviroAdditionalCamera>();
					break;
			}
		}

		/// <summary>
		/// Low visibility is checked at call time, so re-running this after an environment change
		/// switches cull distances and the far plane to their low-visibility values. Occlusion
		/// culling is always on, and solid-colour clearing uses opaque black.
		/// </summary>
		private Camera ConfigureUnityCameraSetting(LogicCameraLayer cameraLayer, GameObject c)
		{
			Camera camera = c.GetComponent<Camera>();
			camera.cullingMask = cameraLayer.LayersToRender.value;
			camera.layerCullDistances = environmentService.IsLowVisibility() ? cameraLayer.LowVisibilityCullDistances.cullDistances : cameraLayer.CullDistances.cullDistances;
			camera.nearClipPlane = cameraLayer.Near;
			camera.farClipPlane = environmentService.IsLowVisibility() ? cameraLayer.LowVisibilityFar : cameraLayer.Far;
			camera.clearFlags = cameraLayer.ClearFlags;
			camera.useOcclusionCulling = true;
			camera.renderingPath = cameraLayer.RenderingPath;
			if(camera.clearFlags == CameraClearFlags.SolidColor)
				camera.backgroundColor = new Color(0, 0, 0, 1);
			return camera;
		}

		/// <summary>
		/// Picks the template by layer type and names the instance after the camera index.
		/// </summary>
		private GameObject CreateCameraForLayer(LOGIC_CAMERA_LAYER_TYPE layerType, string cameraName, Transform parentTransform)
		{
			GameObject camera = null;
			GameObject template = null;

			switch (layerType)
			{
				case LOGIC_CAMERA_LAYER_TYPE.LAYER_ENVIRONMENT:
					template = _environmentCameraTemplate;
					break;
				case LOGIC_CAMERA_LAYER_TYPE.LAYER_GLOBAL:
					template = _globalCameraTemplate;
					break;
				case LOGIC_CAMERA_LAYER_TYPE.LAYER_PASSENGER:
					template = _passengerCameraTemplate;
					break;
			}

			camera = Instantiate(template, parentTransform, false);

			if (camera != null)
			{
				camera.name = cameraName;
			}

			return camera;
		}

		/// <summary>
		/// Uses per-camera vehicle data when the vehicle service is ready and has camera data;
		/// otherwise derives the layout from the display dimensions.
		/// </summary>
		private void ConfigureCameras(LogicCameraSetting setting)
		{
			if (vehicleService.IsServiceReady && vehicleService.StaticInfo.CameraData.IsNotNull())
			{
				ConfigureCameras(setting, vehicleService.StaticInfo.CameraData);
			}
			else
			{
				Rect viewport = new Rect(0, 0, 1, 1);
				int numberOfCameras = setting.NumberOfCameras;

				// Total width and height come from the global camera service for the configured
				// positions, and the viewport covers the full 0..1 area.
				float fullCameraSpaceWidth = globalCameraService.FullWidth(setting.PositionsToUse) * viewport.width;

				float fullCameraSpaceHeight = globalCameraService.FullHeight(setting.PositionsToUse);

				float fullCameraSpaceAspect = fullCameraSpaceWidth / fullCameraSpaceHeight;

				float fieldOfView = setting.FieldOfView;

				// The horizontal field of view is split evenly between cameras.
				float cameraFieldOfView = (fieldOfView / numberOfCameras);

				// Convert to radians
				float cameraFieldOfViewRad = (cameraFieldOfView * Mathf.PI) / 180;

				float cameraImageWidth = (fullCameraSpaceWidth) / numberOfCameras;

				//Calcular la distancia focal de la imagen
				float distanceImage = Mathf.Abs((cameraImageWidth / 2) / Mathf.Tan(cameraFieldOfViewRad / 2));

				// Continuing the example, 2 · atan(0.28125 / 0.866) ≈ 36 degrees of vertical field
				// of view.
				float verticalFieldOfView = 2 * Mathf.Atan((fullCameraSpaceHeight / 2) / distanceImage);

				float verticalFieldOfVieDgrs = (180 * verticalFieldOfView) / Mathf.PI;

				// An external setup with exactly three cameras uses the per-camera horizontal
				// field of view directly and fixed 62-degree yaw steps.
				bool three = (
					            setting.CameraType == LOGIC_CAMERAS.EXTERNAL &&
					            setting.NumberOfCameras == 3
				            );

				float initialRotationForThreeCameras = 62f;
				// The first three cameras get yaw −62, 0 and 62 degrees.
				float left = -initialRotationForThreeCameras;

				float rectWidthMargin = viewport.width / numberOfCameras;
				// Each camera's aspect is the full aspect divided by the camera count.
				float rectAspect = (1f * fullCameraSpaceAspect) / numberOfCameras;
				var layerConfigIndex = BuildLayerChildToSettingDictionary(setting);
				for (int cameraLayerIndex = 0; cameraLayerIndex < setting.CameraLayersWithNumber.Count; cameraLayerIndex++)
				{

					// Relies on layer child i matching setting entry i.
					Transform cameraLayerTransform = CamerasRoot.GetChild(cameraLayerIndex);
					Camera[] cameras = cameraLayerTransform.gameObject.GetComponentsInChildren<Camera>();
					if(cameras.Length == 0) continue;

					var cameraList = cameras.ToList();

					foreach (Camera c in cameras)
					{
						// Cameras whose names contain "RenderCamera" are left out of the layout.
						if (c.name.Contains("RenderCamera")) cameraList.Remove(c);
					}

					// Starts half a slice before the left edge and is advanced before each use:
					// with 180 degrees and 60 per camera it starts at −120, giving −60, 0 and 60,
					// the centres of the three slices.
					float initialCameraRotation = (0f - (fieldOfView/2)) - (cameraFieldOfView/2);
					float initialX = viewport.x;

					var layerConfig = setting.CameraLayersWithNumber[layerConfigIndex[cameraLayerIndex]];
					int counter = 0;
					for(int cameraIndex = 0; cameraIndex < cameraList.Count; cameraIndex++)
					{
					    // For "Forest" layers, counter numbers the cameras from 1, so the first
					    // camera faces forward and the others face backwards with a 179-degree
					    // field of view.
					    if(layerConfig.layer.Id == "Forest") counter++;
						initialCameraRotation += cameraFieldOfView;

						Camera camera = cameraList[cameraIndex];
                        // With more than one distance entry each camera takes its own by index, so
                        // the list needs at least as many entries as cameras; otherwise the first
                        // entry serves all.
                        AddCulling(camera, setting.DistancesToUse.Count > 1? setting.DistancesToUse[cameraIndex] : setting.DistancesToUse[0]);
						//Fix bug for fieldOfVieDgrs in arrow and Forest 1:

						if(layerConfig.layer.Id == "Forest"){
							camera.fieldOfView = 179;
						}else{
							camera.fieldOfView = (three) ? cameraFieldOfView : verticalFieldOfVieDgrs;
						}
						// Depth grows with the layer index, so later layers render over earlier
						// ones.
						camera.depth = cameraLayerIndex + 1;
						camera.aspect = rectAspect;
						globalCameraService.SetDisplay(camera, GetPosition(setting, layerConfig, cameraIndex));

						// Adjust rect to match with camera
						 globalCameraService.SetViewportRect(camera, GetPosition(setting, layerConfig, cameraIndex), false);
						

						if (!String.IsNullOrEmpty(layerConfig.tag)) camera.tag = layerConfig.tag;

                        if(layerConfig.layer.Id == "Forest"){
							camera.transform.localRotation = (counter == 1) ? Quaternion.identity : Quaternion.Euler(0, 180, 0);
						}else{
							camera.transform.localRotation = Quaternion.Euler(new Vector3(0, (three) ? left : initialCameraRotation, 0));
						}
						initialX += rectWidthMargin;
						left += initialRotationForThreeCameras;
                    }
				}
			}
		}

		/// <summary>
		/// A non-empty per-layer override list wins over the setting's list, and an index past the
		/// chosen list falls back to its first entry: overrides [A] and camera 2 give A.
		/// </summary>
		private static ScreenConfiguration.ScreenPosition GetPosition(LogicCameraSetting setting, LogicCameraSetting.CameraLayerNumberCameras layerConfig, int cameraIndex)
		{
			return layerConfig.positionsToOverride.Any() ? layerConfig.positionsToOverride.Count <= cameraIndex ? layerConfig.positionsToOverride.First() : layerConfig.positionsToOverride[cameraIndex] : setting.PositionsToUse.Count <= cameraIndex ? setting.PositionsToUse.First() : setting.PositionsToUse[cameraIndex];
		}

		/// <summary>
		/// Reuses an existing CullingCamera or adds one, then makes it take its distances from the
		/// given asset.
		/// </summary>
		private void AddCulling(Camera camera,CullingDistance distanceToUse)
		{
		    var cullingCamera=camera.gameObject.GetOrAddComponent<Core.CullingSystem.CullingCamera>();
		    cullingCamera.cullingDistanceScriptable = distanceToUse;
            cullingCamera.overrideMode=Core.CullingSystem.CullingCamera.OverrideDistance.Scriptable;
        }
       
		/// <summary>
		/// Field of view, local position and rotation come from the vehicle data for each camera
		/// index; aspect, the "RenderCamera" exclusion and the "Forest" handling are not applied on
		/// this path.
		/// </summary>
		private void ConfigureCameras(LogicCameraSetting setting, CameraVehicleData cameraData)
		{
			var layerConfigIndex = BuildLayerChildToSettingDictionary(setting);
			for (int i = 0; i < setting.CameraLayersWithNumber.Count; i++)
			{
				Transform cameraLayerTransform = CamerasRoot.GetChild(i);

				Camera[] cameras = cameraLayerTransform.gameObject.GetComponentsInChildren<Camera>();
				var layerConfig = setting.CameraLayersWithNumber[layerConfigIndex[i]];
				for (int j = 0; j < cameras.Length; j++)
				{
					Camera camera = cameras[j];
					AddCulling(camera, setting.DistancesToUse.Count > 1? 
					    setting.DistancesToUse[j]:
					    setting.DistancesToUse[0]);

                    CameraData data = cameraData.GetData(j);
					//Setting fieldOfVieDgrs
					camera.fieldOfView = data.fieldOfView;
					camera.depth = i + 1;
					camera.transform.localPosition = data.position;
					camera.transform.localRotation = Quaternion.Euler(data.orientation);
					globalCameraService.SetDisplay(camera, GetPosition(setting, layerConfig, j));
					globalCameraService.SetViewportRect(camera, GetPosition(setting, layerConfig, j), false);
					if (!String.IsNullOrEmpty(layerConfig.tag)) camera.tag = layerConfig.tag;
				}
			}
		}

		/// <summary>
		/// Tears down the rig and the environment subscription together with this object.
		/// </summary>
		private void OnDestroy()
		{
			DestroyLogicCamera();
		}

        /// <summary>
        /// Replays the current setting so cull distances and far planes follow visibility changes.
        /// </summary>
        private void OnEnvironmentConfiguration(EnvironmentService.IEnvironmentConfiguration environmentConfiguration)
        {
			//We are configuring the existing cameras with the same values, this introduces a problem when changes the rainy sfx
            ConfigureNewCameraSettings(_setting);
        }

	    /// <summary>
	    /// Maps each layer child index to the setting entry of the same index: three entries give
	    /// {0:0, 1:1, 2:2}.
	    /// </summary>
	    private Dictionary<int,int> BuildLayerChildToSettingDictionary(LogicCameraSetting setting)
	    {
	        var ret= new Dictionary<int, int>();
	        int cameraIndex = -1;
	        for (int i = 0; i < setting.CameraLayersWithNumber.Count; i++)
	        {
	            var layerConfig = setting.CameraLayersWithNumber[i];
                ret.Add(++cameraIndex,i);
            }
	        return ret;
		}
	   #region Effects
	    /// <summary>
	    /// Forwards to every environment camera that still has a UserBehavior; after
	    /// RemoveUserBehavior none has one, so these calls do nothing.
	    /// </summary>
	    public void ApplyBreathalyerLevel(BreathalyzerLevel level)
	    {
	        foreach(var camera in EnvironmentCameras)
	        {
				if(camera.GetComponent<UserBehavior>().IsNotNull()) camera.GetComponent<UserBehavior>().ApplyBreathalyerLevel(level);
	        }
	    }
	    public void ApplyTirednessLevel(TirednessLevel level)
	    {
	        foreach(var camera in EnvironmentCameras)
	        {
				if(camera.GetComponent<UserBehavior>().IsNotNull()) camera.GetComponent<UserBehavior>().ApplyTirednessLevel(level, true);
	        }
	    }

		/// <summary>
		/// Enables and initialises each environment camera's UserBehavior with the context service.
		/// </summary>
		private void InitUserBehaviorEffects()
		{
			foreach(var camera in EnvironmentCameras)
			{
				if(camera.GetComponent<UserBehavior>().IsNotNull()){
					camera.GetComponent<UserBehavior>().enabled = true;
                    camera.GetComponent<UserBehavior>().Init(contextService, true);
                }
			}
		}

        public override string ToString()
        {
            return $"LogicCamera [{name}]";
        }

        private int ScreenWidth { get { return Screen.width; } }

		/// <summary>
		/// Disabling first stops the component at once, because Destroy only removes it at the end
		/// of the frame.
		/// </summary>
		private void RemoveUserBehavior()
		{
			foreach(var camera in EnvironmentCameras)
			{
				if(camera.GetComponent<UserBehavior>().IsNotNull()){
					camera.GetComponent<UserBehavior>().enabled = false;
					Destroy(camera.GetComponent<UserBehavior>());
				}
			}
		}
	    /// <summary>
	    /// Forwards the step to the UserBehavior on each environment camera that has one.
	    /// </summary>
	    public void ApplyNextBreathalyerLevel(bool nextLevel)
	    {
		    foreach(var camera in EnvironmentCameras)
		    {
				if(camera.GetComponent<UserBehavior>().IsNotNull()) camera.GetComponent<UserBehavior>().ApplyNextBreathalyerLevel(nextLevel);
		    }
	    }
	    /// <summary>
	    /// Forwards the step to the UserBehavior on each environment camera that has one.
	    /// </summary>
	    public void ApplyNextTirednessLevel(bool nextLevel)
	    {
		    foreach(var camera in EnvironmentCameras)
		    {
				if(camera.GetComponent<UserBehavior>().IsNotNull()) camera.GetComponent<UserBehavior>().ApplyNextTirednessLevel(nextLevel);
		    }
		}
	    #endregion
	}
}
