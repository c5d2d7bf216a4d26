/*
 * Runs the simulator's camera rig for the driven vehicle: at scene start it merges the camera
 * settings and behaviour data (injected, from the vehicle and from the scenery), creates the
 * driving camera and, for buses, a passenger camera. It then moves the main camera between pivots
 * when keys are pressed. Pivots come from a pivot handler that this service fills with the
 * vehicle's external camera pivots and with pivots announced by other peers over network messages.
 * The shared dictionaries behaviourByType and settingsByType are built once in InitializeInScene
 * and are read by every later switch until FinalizeInScene clears them. Dependencies must be
 * injected and the scenery loaded before InitializeInScene runs.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Networking;

using Zenject;

using TellaDor.Exceptions;
using TellaDor.Services.Network;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.VR;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.AWSCamera;

namespace TellaDor.Services
{
	public class AWSCameraService : MonoService, IAWSCameraService
	{
		/// <summary>
		/// Tag passed to every logger call so this service's messages can be filtered.
		/// </summary>
		private const string logTag = "AWSCameraService";
		
		#region FIELDS
		
		protected IInputService _inputService;
		protected VehicleFactory.IVehicleFactoryService _vehicleFactoryService;
        protected VehicleDynamics.IVehicleService _vehicleService;
		protected Configuration.IConfiguration _configuration;

		protected IAWSCameraSystem _cameraSystem;
		protected PivotHandler _pivotHandler;
		protected IEnvironmentService _environmentService;
		protected IGlobalSceneryService GlobalSceneryService; //protected for mocking unittesting
		protected IGlobalVRService _globalVrService;
		protected ISpecialScreenService _specialScreenService;

		protected LogicCameraSetting[] _drivingCameraSettings;
		protected AbstractCameraBehaviourData[] _cameraBehaviourData;

		private AWSCameraConfigurator _cameraConfigurator;

		protected LogicCamera mainCamera;
		protected Dictionary<CAMERA_BEHAVIOUR, AbstractCameraBehaviourData> behaviourByType;
		protected Dictionary<LOGIC_CAMERAS, LogicCameraSetting> settingsByType;

		protected CameraSceneryData cameraSceneryData;
		protected LogicCamera passengerCamera;
		/// <summary>
		/// Whether the passenger Camera components are enabled right now, as opposed to
		/// passengerCamStatus, which is the state last requested through EnablePassengerCamera.
		/// </summary>
		private bool currentPassengerCamStatus;
		private bool passengerCamStatus;
		private Camera[] passengerCameras;
		private RenderTexture passengerCamTexture;

		private GameObject _currentPivot;
		private CAMERA_BEHAVIOUR _defaultDrivingCameraBehaviour;
		private GameObject externalCameras;
		private INetworkMessageService _networkMessageService;
		/// <summary>
		/// Peers' camera pivot objects already registered, keyed by network id. Used to skip
		/// repeated announcements. It exists only between NetInitialize and NetFinalize.
		/// </summary>
		private Dictionary<NetworkInstanceId, GameObject> receivedCameras = null;
		private NetworkMessageID receiveCamerasMessageID;
		/// <summary>
		/// Set once a received pivot object has added at least one pivot to the handler.
		/// </summary>
		protected bool externalCamerasRegistered;

		#endregion //FIELDS
		
		#region PROPERTIES
		public Transform MainCamera
		{
			// Null until CreateDrivingCamera has run.
			get { return mainCamera == null ? null : mainCamera.transform; }
		}

		public ILogicCamera MainLogicCamera 
		{
			get { return mainCamera; }
		}

		public GameObject CurrentPivot 
		{ 
			get { return _currentPivot; } 
			protected set { _currentPivot = value; }
		}
		#endregion //PROPERTIES

		#region PUBLIC_EVENTS

		/// <summary>
		/// Private backing event with explicit add/remove, so that NotifyPivotChanged can raise it
		/// while subclasses can still override the public accessor.
		/// </summary>
		private event CameraPivotChanged _OnCameraPivotChanged;
		public virtual event CameraPivotChanged OnCameraPivotChanged{
			add{ _OnCameraPivotChanged += value; }
			remove { _OnCameraPivotChanged -= value;}
		}
		public virtual event LogicCameraCreated OnCameraCreated;
		public override event ServiceReady OnServiceReady;
		public override event ServiceInitializationFailed OnServiceFailed;

		public event CeilingChanged OnCeilingChanged;

		#endregion // PUBLIC_EVENTS
		
		#region ZENJECT_BINDINGS
		/// <summary>
		/// Zenject calls this before any scene initialization. Vehicle services are optional
		/// bindings and may be null. The configurator is taken from the same GameObject. The
		/// scenery subscription is made here so that cameraSceneryData is filled before
		/// InitializeInScene reads it.
		/// </summary>
		[Inject]
		public virtual void ResolveDependencies(
			IInputService inputService,
			[InjectOptional] VehicleFactory.IVehicleFactoryService vehicleFactoryService,
			[InjectOptional] VehicleDynamics.IVehicleService vehicleService,
			Configuration.IConfiguration configuration,
			
			IAWSCameraSystem cameraSystem,
			PivotHandler pivotHandler,
            IEnvironmentService environmentService,

			LogicCameraSetting[] drivingCameraSettings,
			AbstractCameraBehaviourData[] cameraBehaviourData,

			INetworkMessageService networkMessageService,
			IGlobalSceneryService globalSceneryService,
			IGlobalVRService globalVrService,
			[Inject(Id="passengerCamera")] RenderTexture passengerCamera,
			[Inject]ISpecialScreenService specialScreenService
		)
		{
			_inputService = inputService;
			_vehicleFactoryService = vehicleFactoryService;
			_vehicleService = vehicleService;
			_configuration = configuration;
			
			_cameraSystem = cameraSystem;
			_pivotHandler = pivotHandler;
			_environmentService = environmentService;

			_cameraConfigurator = GetComponent<AWSCameraConfigurator>();
			_networkMessageService = networkMessageService;
			GlobalSceneryService = globalSceneryService;
			_globalVrService = globalVrService;

			_drivingCameraSettings = drivingCameraSettings;
			_cameraBehaviourData = cameraBehaviourData;
			passengerCamTexture = passengerCamera;
			_specialScreenService = specialScreenService;

			//Take the camera scenery data when the scenery is loaded
			GlobalSceneryService.OnSceneryLoaded += HandleOnGlobalSceneryLoaded;

		}
		#endregion //ZENJECT_BINDINGS
		
		#region PROTECTED_METHODS

		/// <summary>
		/// Vehicle static info can replace the injected arrays: each list replaces its array only
		/// when it has at least one entry, so an empty list keeps the injected defaults. The arrays
		/// are then indexed by type, and a later entry with the same type overwrites an earlier
		/// one.
		/// </summary>
		protected virtual void InitializeSettingsAndBehaviours()
		{
			if(ObjectUtil.IsNotNull(_vehicleService.StaticInfo.CameraSettings))
			{
				if(_vehicleService.StaticInfo.CameraSettings.CameraSettings.Count > 0)
					_drivingCameraSettings = _vehicleService.StaticInfo.CameraSettings.CameraSettings.ToArray();

				if(_vehicleService.StaticInfo.CameraSettings.BehaviourData.Count > 0)
					_cameraBehaviourData = _vehicleService.StaticInfo.CameraSettings.BehaviourData.ToArray();
			}

			behaviourByType = new Dictionary<CAMERA_BEHAVIOUR, AbstractCameraBehaviourData>(_cameraBehaviourData.Length);


			if (_vehicleService != null && _vehicleService.StaticInfo != null)
			{
				if(ObjectUtil.IsNotNull(_vehicleService.StaticInfo.CameraSettings))
				{
					if(_vehicleService.StaticInfo.CameraSettings.CameraSettings.Count > 0)
						_drivingCameraSettings = _vehicleService.StaticInfo.CameraSettings.CameraSettings.ToArray();

					if(_vehicleService.StaticInfo.CameraSettings.BehaviourData.Count > 0)
						_cameraBehaviourData = _vehicleService.StaticInfo.CameraSettings.BehaviourData.ToArray();
				}
			}

			behaviourByType = new Dictionary<CAMERA_BEHAVIOUR, AbstractCameraBehaviourData>(_cameraBehaviourData.Length);
			// Every behaviour data object is stored by reference, so the ChangeBehaviour overloads
			// later mutate these same shared instances.
			for(int i = 0; i < _cameraBehaviourData.Length; ++i)
			{
				AbstractCameraBehaviourData cameraBehavior = _cameraBehaviourData[i];
				behaviourByType[cameraBehavior.Behaviour] = cameraBehavior;
			}
			
			settingsByType = new Dictionary<LOGIC_CAMERAS, LogicCameraSetting>(_drivingCameraSettings.Length);
			for(int i = 0; i < _drivingCameraSettings.Length; ++i)
			{
				LogicCameraSetting cameraSetting = _drivingCameraSettings[i];
				settingsByType[cameraSetting.CameraType] = cameraSetting;
			}
		}

		/// <summary>
		/// Relays the main camera perception controller's ceiling flag to this service's own
		/// subscribers.
		/// </summary>
		private void PerceptionController_OnCeilingChanged(bool value)
		{
			if (OnCeilingChanged != null)
				OnCeilingChanged(value);
		}

		#endregion // PROTECTED_METHODS

		#region EVENT_HANDLERS

		/// <summary>
		/// A load without scenery data leaves the previous cameraSceneryData untouched.
		/// </summary>
		protected void HandleOnGlobalSceneryLoaded(string scenery)
        {
			if(GlobalSceneryService.SceneryData != null)
			{
				cameraSceneryData = GlobalSceneryService.SceneryData.cameraSceneryData;
			}
        }

		public virtual void EnableCameras(bool enable) { }

		/// <summary>
		/// Stores the requested status so that SetDrivingBehaviour can reapply it after leaving an
		/// external view.
		/// </summary>
		public void EnablePassengerCamera(bool enable)
		{
			passengerCamStatus = enable;
			EnableLogicCamera(passengerCameras, enable);
		}

		/// <summary>
		/// Forwards to the main camera, so it must only be called after CreateDrivingCamera.
		/// </summary>
		public virtual void EnableCamerasWithLayer(bool enable, string layer)
		{
			mainCamera.EnableInstancedCamerasWithLayer(enable, layer);
		}

		#endregion // EVENT_HANDLERS

		#region INTERFACE_IMPLEMENTATION

		/// <summary>
		/// Sets up the rig in a fixed order. Settings are merged first. Network handlers are
		/// registered before CreateExternalCameras sends its pivots and replies can arrive. Scenery
		/// overrides then replace single entries in the already built dictionary. Cameras are
		/// created after all overrides are applied.
		/// </summary>
		public virtual void InitializeInScene(
			IExerciseConfiguration exerciseConfiguration
		)
		{
			//Make sure only one instance of this service is used

			if(CheckInstance())
			{
				// A second instance reports failure code 1 and stops before touching any shared
				// state.
				if(OnServiceFailed != null)
					OnServiceFailed(this, SMKExceptionType.SERVICE_INITIALIZING_FAIL, 1
						, string.Format("Service {0} has been instanced twice", ServiceName));
				return;
			}

			//Initialize dictionaries of behaviour and settings from the given ones
			//by default or by scenery
			InitializeSettingsAndBehaviours();
			NetInitialize();
			SubscribeInputs ();
			CreateExternalCameras();

			// Each non-null scenery setting replaces the entry for its camera type, whatever the
			// vehicle or the injected arrays provided.
			if(cameraSceneryData.SimulationCameraSetting != null) //Override main camera setting
            {
				logger.Log(logTag, string.Format("Overriding Simulation Camera Setting [{0}]", cameraSceneryData.SimulationCameraSetting));
				settingsByType[LOGIC_CAMERAS.MAIN] = cameraSceneryData.SimulationCameraSetting;
			}

			if(cameraSceneryData.SimulationExternalCameraSetting != null) //Override external main camera setting
			{
				logger.Log(logTag, string.Format("Overriding Simulation External Camera Setting [{0}]", cameraSceneryData.SimulationExternalCameraSetting));
				settingsByType[LOGIC_CAMERAS.EXTERNAL] = cameraSceneryData.SimulationExternalCameraSetting;
			}

			if(cameraSceneryData.VRCameraSetting != null) //Override VR camera setting
            {
				logger.Log(logTag, string.Format("Overriding Simulation VRCamera Setting [{0}]", cameraSceneryData.VRCameraSetting));
				settingsByType[LOGIC_CAMERAS.VR] = cameraSceneryData.VRCameraSetting;
			}

			if(cameraSceneryData.PassengerCameraSetting != null) //Override passenger camera setting
			{
				logger.Log(logTag, string.Format("Overriding Simulation Passenger Camera Setting [{0}]", cameraSceneryData.PassengerCameraSetting));
				settingsByType[LOGIC_CAMERAS.OTHER] = cameraSceneryData.PassengerCameraSetting;
			}

			// Only buses get a passenger camera. It uses the OTHER setting, so for buses that key
			// must exist or the dictionary indexer throws KeyNotFoundException.
			if(_vehicleService.StaticInfo.IsBus())
				CreatePassengerCamera(settingsByType[LOGIC_CAMERAS.OTHER], new CamParams());
			
			// VR mode picks the VR setting, otherwise MAIN, and the chosen key must be present in
			// settingsByType.
			CamParams par = new CamParams(_configuration, exerciseConfiguration);
			CreateDrivingCamera(settingsByType[_globalVrService.IsVR() ? LOGIC_CAMERAS.VR : LOGIC_CAMERAS.MAIN], par);

			// 검증 후 이벤트 구독
			_vehicleService.OnCompletedSpawn += HandleOnCompletedSpawn;

			// Readiness is signalled before OnCameraCreated, so services waiting on either event
			// see the driving camera already built.
			IsServiceReady = true;
			if(OnServiceReady != null)
				OnServiceReady(this);

			//Notify services dependency to initialize
			OnCameraCreated?.Invoke();
		}

		/// <summary>
		/// When the vehicle finishes spawning, the camera returns to the first driving pivot.
		/// </summary>
		private void HandleOnCompletedSpawn()
		{
			SetDrivingBehaviour();
		}

		#endregion // INTERFACE_IMPLEMENTATION

		#region PUBLIC_METHODS

		/// <summary>
		/// Chooses the starting behaviour in three steps: SIM_DRIVER by default, then the
		/// driving-pivot OverrideBehaviour if there is one, then VR replaces both when VR is
		/// active. For example, with VR on and an override of PARENT, the result is VR. The choice
		/// is kept in _defaultDrivingCameraBehaviour for later returns to driving view.
		/// </summary>
		public void CreateDrivingCamera(LogicCameraSetting setting, CamParams camParams)
		{
			logger.Log(logTag, string.Format("Creating Driving Camera with setting {0}", setting));
			mainCamera = (LogicCamera)_cameraSystem.CreateCamera(setting, camParams);

			Pivot drivingPivot = NextPivot(PIVOT_TYPE.DRIVING);
			_defaultDrivingCameraBehaviour = CAMERA_BEHAVIOUR.SIM_DRIVER;			//camera behaviour when entering scene

			OverrideBehaviour or = drivingPivot.gameObject.GetComponent<OverrideBehaviour>();
			if (or != null) 
			{
				_defaultDrivingCameraBehaviour = or.GetOverrideBehaviourType (PIVOT_TYPE.DRIVING).OverrideCameraBehaviour;
			}

			_defaultDrivingCameraBehaviour = _globalVrService.IsVR() ? CAMERA_BEHAVIOUR.VR : _defaultDrivingCameraBehaviour;

			ChangeBehaviour(_defaultDrivingCameraBehaviour, _vehicleService.MainVehicle.Model3D, drivingPivot);

			ChangePivot(drivingPivot, PIVOT_TYPE.DRIVING);

			// The subscription is made on the newly created camera. Each call to this method adds
			// one more subscription on the camera it creates.
			mainCamera.PerceptionController.OnCeilingChanged += PerceptionController_OnCeilingChanged;
		}

		/// <summary>
		/// The passenger camera follows the next cinematic pivot with the PARENT behaviour, using
		/// the pivot's own GameObject as target. It also goes through ChangePivot, so CurrentPivot
		/// and the pivot-changed event reflect this camera too.
		/// </summary>
		public void CreatePassengerCamera(LogicCameraSetting setting, CamParams camParams)
		{
			logger.Log(logTag, string.Format("Creating Passenger Camera with setting {0}", setting));
			passengerCamera = (LogicCamera)_cameraSystem.CreateCamera(setting, camParams);

			CAMERA_BEHAVIOUR passengerCameraBehaviour = CAMERA_BEHAVIOUR.PARENT;		//camera behaviour when entering scene
			Pivot cinematicPivot = NextPivot(PIVOT_TYPE.CINEMATIC);
			ChangeBehaviour(passengerCamera, passengerCameraBehaviour, cinematicPivot.gameObject, cinematicPivot);

			ChangePivot(passengerCamera, cinematicPivot, PIVOT_TYPE.CINEMATIC);

			passengerCameras = passengerCamera.GetComponentsInChildren<Camera>();
			InitPassengerCamera();

		}
		/// <summary>
		/// Every child Camera renders into the injected texture and starts disabled.
		/// EnableLogicCamera switches them on later.
		/// </summary>
		private void InitPassengerCamera()
		{
			for(int i=0; i< passengerCameras.Length; i++)
			{
				passengerCameras[i].targetTexture = passengerCamTexture;
				passengerCameras[i].enabled = false;
			}
		}
		
		/// <summary>
		/// Returns the handler's first local pivot of the type, without advancing the way NextPivot
		/// does.
		/// </summary>
		public Pivot FirstPivot(PIVOT_TYPE pType)
		{
			return _pivotHandler.FirstPivot(PIVOT_SOURCE.LOCAL, pType);
		}
		
		/// <summary>
		/// Advances the pivot handler's cycle for local pivots of the given type and returns the
		/// first pivot in its output list. A missing pivot is logged as an error and returned as
		/// null.
		/// </summary>
		public Pivot NextPivot(PIVOT_TYPE pType)
		{
			List<Pivot> pivots;
			_pivotHandler.NextPivot(PIVOT_SOURCE.LOCAL, pType, APPLY_ON_CAMERA.PI_CAMERA, out pivots);
			if(pivots[0] != null)
			{
				logger.Log(logTag, string.Format("Next Pivot [{0}]", pType));
			}
			else
			{
				logger.LogError(logTag, string.Format("There isn't pivot with type [{0}]", pType));
			}
			return pivots[0];
		}
		
		protected void ChangePivot(Pivot pivot, PIVOT_TYPE pType)
		{
			ChangePivot(mainCamera, pivot, pType);
		}

		/// <summary>
		/// Records the pivot as CurrentPivot before the camera system moves the camera, then tells
		/// subscribers.
		/// </summary>
		protected void ChangePivot(ILogicCamera camera, Pivot pivot, PIVOT_TYPE pType)
		{
			CurrentPivot = pivot.gameObject;
			_cameraSystem.ChangePivot(camera, pivot, pType);
			NotifyPivotChanged(camera, pivot, pType);
		}

		protected void NotifyPivotChanged(ILogicCamera logicCamera, Pivot pivot, PIVOT_TYPE pType)
		{
			if(_OnCameraPivotChanged != null)
				_OnCameraPivotChanged(logicCamera, pivot, pType);
		}

		/// <summary>
		/// Looks up the shared data for the behaviour type, sets its target and pivot, and applies
		/// it to the main camera. An unknown type throws SMKException with code 6.
		/// </summary>
		public void ChangeBehaviour(CAMERA_BEHAVIOUR behaviour, GameObject target, Pivot pivot)
		{
			AbstractCameraBehaviourData data;
			if(behaviourByType.TryGetValue(behaviour, out data))
			{
				data.Target = target;
				data.Pivot = pivot;
				_cameraSystem.ChangeBehaviour(mainCamera, data);
			}
			else throw new SMKException(SMKExceptionType.NONEXISTENT_INFORMATION, 6, string.Format("Behaviour of type [{0}] not found", behaviour.ToString()));
		}

		/// <summary>
		/// Same lookup as the overload above, but applied to the given camera. The passenger camera
		/// uses this overload.
		/// </summary>
		public void ChangeBehaviour(LogicCamera cam, CAMERA_BEHAVIOUR behaviour, GameObject target, Pivot pivot)
		{
			AbstractCameraBehaviourData data;
			if (behaviourByType.TryGetValue(behaviour, out data))
			{
				data.Target = target;
				data.Pivot = pivot;
				_cameraSystem.ChangeBehaviour(cam, data);
			}
			else throw new SMKException(SMKExceptionType.NONEXISTENT_INFORMATION, 6, string.Format("Behaviour of type [{0}] not found", behaviour));
		}


		/// <summary>
		/// Applies caller-supplied data directly, bypassing the behaviourByType lookup, so no
		/// unknown-type exception is thrown.
		/// </summary>
		public void ChangeBehaviour(ICameraBehaviourData behaviourData, GameObject target, Pivot pivot)
		{
			logger.Log(logTag, string.Format("Change to custom behaviour data. Behaviour [{0}]",behaviourData));
			behaviourData.Target = target;
			behaviourData.Pivot = pivot;
			_cameraSystem.ChangeBehaviour(mainCamera, behaviourData);
		}
		#endregion //PUBLIC_METHODS

		#region PROTECTED_METHODS
		/// <summary>
		/// Spawns the user vehicle's external camera pivots, parents them to the main vehicle,
		/// registers them locally and announces them to the server. Any exception reports failure
		/// code 2 and is logged, but it is not rethrown, so InitializeInScene goes on without
		/// external pivots.
		/// </summary>
		protected virtual void CreateExternalCameras()
		{
			try
			{
				externalCameras = _vehicleFactoryService.UserVehicleFactory.IntantiateExternalCameraPivots();
				_vehicleService.MainVehicle.AddChild(externalCameras.transform);
				AddPivots(externalCameras);
				SendCameras(externalCameras.gameObject); //3. 클라이언트 -> 서버
			}
			catch (Exception)
			{
				if(ObjectUtil.IsNotNull(OnServiceFailed))
				{
					OnServiceFailed(this, SMKExceptionType.NONEXISTENT_INFORMATION, 2 
						, "Create ExternalCameras failed");
				}
				logger.LogError(logTag,"Create ExternalCameras failed");
			}
		}
		/// <summary>
		/// Adds every Pivot found under the object, including inactive-free children as returned by
		/// GetComponentsInChildren, with false as the handler's second argument.
		/// </summary>
		protected virtual void AddPivots(GameObject extCameras)
		{
			Pivot[] pivots = extCameras.GetComponentsInChildren<Pivot>();
			for(int i=0; i < pivots.Length; i++)
			{
				_pivotHandler.AddPivot(pivots[i],false);
			}
		}
		#endregion //PROTECTED_METHODS
		
		#region MESSAGES_HANDLE
		private void OnDriving(InputEventData obj)
		{
			SetDrivingBehaviour();
		}

		/// <summary>
		/// 기본 운전자 시점 설정
		/// </summary>
		private void SetDrivingBehaviour()
		{
			// Always restarts from the first driving pivot and the remembered default behaviour,
			// then restores MAIN rendering, undoing the EXTERNAL render mode set by
			// SetPivotAndBehaviour.
			Pivot drivingPivot = FirstPivot(PIVOT_TYPE.DRIVING);
			ChangeBehaviour(mainCamera, _defaultDrivingCameraBehaviour, _vehicleService.MainVehicle.Model3D, drivingPivot);

			ChangePivot(drivingPivot, PIVOT_TYPE.DRIVING);

			_cameraSystem.ChangeRenderMode(mainCamera, settingsByType[LOGIC_CAMERAS.MAIN]);

			//true일때 OutCar->Car되어 enable true되는 문제 방지위해 적용
			EnableLogicCamera(passengerCameras, passengerCamStatus);
		}

		/// <summary>
		/// Each press of this key advances to the next external pivot.
		/// </summary>
		private void OnExternal(InputEventData obj)
		{
			Pivot externalPivot = NextPivot(PIVOT_TYPE.EXTERNAL);
			SetPivotAndBehaviour(externalPivot);
		}
		
		private void OnTraffic(InputEventData obj)
		{
			logger.Log (logTag, "He pulsado OnTraffic");
		}

		private void OnScene(InputEventData obj)
		{
			logger.Log (logTag, "He pulsado OnScene");
		}

		private void OnCinematic(InputEventData obj)
		{
			logger.Log (logTag, "He pulsado OnCinematic");
		}

		/// <summary>
		/// Activates the configurator component found on this GameObject during injection.
		/// </summary>
		private void RequestConfiguration(InputEventData inputEventData)
		{
			_cameraConfigurator.Activate();
		}
		
		#endregion //MESSAGES_HANDLE
		
		#region PRIVATE_METHODS
		protected void SubscribeInputs()
		{
			try
			{
                _inputService.SubscribeButtonPressed(OnDriving, ButtonInputCode.F1);
                _inputService.SubscribeButtonPressed(OnExternal, ButtonInputCode.F2);
                _inputService.SubscribeButtonPressed(OnTraffic, ButtonInputCode.F3);
                _inputService.SubscribeButtonPressed(OnScene, ButtonInputCode.F4);
                _inputService.SubscribeButtonPressed(OnCinematic, ButtonInputCode.F5);
                _inputService.SubscribeButtonPressed(RequestConfiguration, ButtonInputCode.I);
                _inputService.SubscribeButtonPressed(OnChangeExternalCamera1, ButtonInputCode.Keypad1);
                _inputService.SubscribeButtonPressed(OnChangeExternalCamera2, ButtonInputCode.Alpha1);
                _inputService.SubscribeButtonPressed(OnChangeExternalCamera3, ButtonInputCode.Alpha2);
                _inputService.SubscribeButtonPressed(OnChangeExternalCamera4, ButtonInputCode.Keypad2);
                _inputService.SubscribeButtonPressed(OnChangeExternalCamera5, ButtonInputCode.Keypad3);
                _inputService.SubscribeButtonPressed(OnChangeExternalCamera6, ButtonInputCode.Keypad4);
                _inputService.SubscribeButtonPressed(OnChangeExternalCamera7, ButtonInputCode.Keypad5);
                _inputService.SubscribeButtonPressed(OnChangeExternalCamera8, ButtonInputCode.Keypad6);
				logger.Log (logTag, "CameraInputs subscribed");
			}
			catch (Exception)
			{
				if(ObjectUtil.IsNotNull(OnServiceFailed))
				{
					OnServiceFailed(this, SMKExceptionType.NONEXISTENT_INFORMATION, 1 
						, "Failed subscription to cameras of InputService");
				}
				logger.LogError(logTag,"Failed subscription to cameras of InputService");
			}
		}

		/// <summary>
		/// Must remove the same handler and key pairs that SubscribeInputs adds, or handlers stay
		/// attached after the scene ends.
		/// </summary>
		protected void UnSubscribeInputs()
		{
            _inputService.UnsubscribeButtonPressed(OnDriving, ButtonInputCode.F1);
            _inputService.UnsubscribeButtonPressed(OnExternal, ButtonInputCode.F2);
            _inputService.UnsubscribeButtonPressed(OnTraffic, ButtonInputCode.F3);
            _inputService.UnsubscribeButtonPressed(OnScene, ButtonInputCode.F4);
            _inputService.UnsubscribeButtonPressed(OnCinematic, ButtonInputCode.F5);
            _inputService.UnsubscribeButtonPressed(RequestConfiguration, ButtonInputCode.I);
            _inputService.UnsubscribeButtonPressed(OnChangeExternalCamera1, ButtonInputCode.Keypad1);
            _inputService.UnsubscribeButtonPressed(OnChangeExternalCamera2, ButtonInputCode.Alpha1);
            _inputService.UnsubscribeButtonPressed(OnChangeExternalCamera3, ButtonInputCode.Alpha2);
            _inputService.UnsubscribeButtonPressed(OnChangeExternalCamera4, ButtonInputCode.Keypad2);
            _inputService.UnsubscribeButtonPressed(OnChangeExternalCamera5, ButtonInputCode.Keypad3);
            _inputService.UnsubscribeButtonPressed(OnChangeExternalCamera6, ButtonInputCode.Keypad4);
            _inputService.UnsubscribeButtonPressed(OnChangeExternalCamera7, ButtonInputCode.Keypad5);
            _inputService.UnsubscribeButtonPressed(OnChangeExternalCamera8, ButtonInputCode.Keypad6);
		}
		
		#endregion
		
		/// <summary>
		/// Only releases network registrations. Scene objects are released in FinalizeInScene, and
		/// errors here are logged, not thrown.
		/// </summary>
		public virtual void Dispose()
		{
			try
			{
				NetFinalize();
				logger.Log(logTag, "Camera Service Disposed");
			}
			catch (Exception e)
			{
				logger.LogError(logTag, string.Format("Failed disposing camera service. Exception[{0}]", e.Message));
			}
		}
		
		public virtual void OnExerciseEndInScene()
		{
			IsServiceReady = false;
		}
		
		/// <summary>
		/// Clears and drops both dictionaries, destroys both camera objects and detaches every
		/// subscription made at injection and in scene setup. Camera-switching methods need
		/// InitializeInScene to run again before they can be used.
		/// </summary>
		public virtual void FinalizeInScene()
		{
			behaviourByType.Clear();
			settingsByType.Clear();

			behaviourByType = null;
			settingsByType = null;

			GameObject.Destroy (mainCamera);
			GameObject.Destroy (passengerCamera);

			GlobalSceneryService.OnSceneryLoaded -= HandleOnGlobalSceneryLoaded;

			_vehicleService.OnCompletedSpawn -= HandleOnCompletedSpawn;
			UnSubscribeInputs();
		}

		/// <summary>
		/// These four methods forward impairment levels to the main logic camera.
		/// </summary>
		public void OnBreathalyerLevel(BreathalyzerLevel level)
		{
			MainLogicCamera.ApplyBreathalyerLevel(level);
		}

		public void OnTirednessLevel(TirednessLevel level)
		{
			MainLogicCamera.ApplyTirednessLevel(level);
		}

		public void OnNextTirednessLevel(bool nextLevel)
		{
			MainLogicCamera.ApplyNextTirednessLevel(nextLevel);
		}

		public void OnNextBreathalyerLevel(bool nextLevel)
		{
			MainLogicCamera.ApplyNextBreathalyerLevel(nextLevel);
		}

	#region External Cameras
		
		private void OnChangeExternalCamera1(InputEventData obj)
		{
			ChangeExternalCamera(0);
		}
		
		private void OnChangeExternalCamera2(InputEventData obj)
		{
			ChangeExternalCamera(1);
		}
		private void OnChangeExternalCamera3(InputEventData obj)
		{
			ChangeExternalCamera(2);
		}
		private void OnChangeExternalCamera4(InputEventData obj)
		{
			ChangeExternalCamera(3);
		}
		private void OnChangeExternalCamera5(InputEventData obj)
		{
			ChangeExternalCamera(4);
		}
		private void OnChangeExternalCamera6(InputEventData obj)
		{
			ChangeExternalCamera(5);
		}
		private void OnChangeExternalCamera7(InputEventData obj)
		{
			ChangeExternalCamera(6);
		}
		private void OnChangeExternalCamera8(InputEventData obj)
		{
			ChangeExternalCamera(7);
		}

		/// <summary>
		/// posCamera is the zero-based position among local external pivots. Keypad1 gives 0 and
		/// Keypad6 gives 7.
		/// </summary>
		private void ChangeExternalCamera(int posCamera)
		{
			SetPivotAndBehaviour(_pivotHandler.GetPivotInPosition(posCamera,PIVOT_SOURCE.LOCAL,PIVOT_TYPE.EXTERNAL));
		}

	#endregion //External Cameras
		private void EnableLogicCamera(Camera[] cams, bool enable)
		{
			// Changes nothing when the requested state matches the current one, so the special
			// screen is not shown or hidden twice.
			if (currentPassengerCamStatus == enable)
				return;

			for(int i=0; i< cams.Length; i++)
				cams[i].enabled = enable;

			// When shown, the screen sits in the top-right third. With integer division, width
			// 1920 and height 1080 give x 1280, y 0, width 640 and height 380. Width 1000 gives x
			// 666 (333 times 2).
			currentPassengerCamStatus = enable;
			
			//PassengerCamera가 이벤트로 활성화/비활성화 팝업 필요
			if (enable)
				_specialScreenService.ShowScreen(SpecialScreenID.PassengerCam, Screen.width / 3 * 2, 0f, Screen.width / 3, Screen.height / 3 + 20f);
			else
				_specialScreenService.HideScreen(SpecialScreenID.PassengerCam);
		}
		/// <summary>
		/// An OverrideBehaviour on the pivot selects the behaviour. Its data must be
		/// FollowTransformBehaviourData, because the cast throws otherwise, and it is aimed at the
		/// vehicle model. If the override type is not in behaviourByType, no behaviour change
		/// happens but the pivot still moves. Without an override, PARENT is used with the pivot
		/// itself as target.
		/// </summary>
		private void SetPivotAndBehaviour(Pivot p)
		{
			CAMERA_BEHAVIOUR behaviour = CAMERA_BEHAVIOUR.PARENT;
			OverrideBehaviour or = p.GetComponent<OverrideBehaviour>();
			if (or != null) 
			{
				behaviour = or.GetOverrideBehaviourType (PIVOT_TYPE.EXTERNAL).OverrideCameraBehaviour;

				AbstractCameraBehaviourData data;
				if(behaviourByType.TryGetValue(behaviour, out data))
				{
					FollowTransformBehaviourData dataOr = (FollowTransformBehaviourData)data;
					dataOr.Pivot = p;
					ChangeBehaviour(dataOr, _vehicleService.MainVehicle.Model3D, p);
				}
			}
			else 
			{
				ChangeBehaviour (mainCamera, behaviour, p.gameObject,p);
			}


			ChangePivot(p, PIVOT_TYPE.EXTERNAL);
			// Switches to external rendering and turns the passenger view off. passengerCamStatus
			// is left as is, so returning to driving view restores it.
			_cameraSystem.ChangeRenderMode(mainCamera, settingsByType[LOGIC_CAMERAS.EXTERNAL]);

			//passenger Cam 존재하고 true일때 OutCar되도록 enable false
			if(passengerCamera != null)
				EnableLogicCamera(passengerCameras,false); 

		}

	#region NetWork
		protected void NetInitialize()
		{
			// The handler receives pivot announcements on this client, and the server relays each
			// announcement to every other connection.
			receivedCameras = new Dictionary<NetworkInstanceId, GameObject>();
			//1. 서버메시지 핸들러 등록1 : 클라X, 서버O, 호스트O
			receiveCamerasMessageID = _networkMessageService.RegisterClientMessageHandler<NetIdentityNetMessage>(NetMessageType.VEHICLE_CAMERA_PIVOTS, ReceiveCameraPivots);
			_networkMessageService.RegisterServerBroadcastOthers<NetIdentityNetMessage>(NetMessageType.VEHICLE_CAMERA_PIVOTS);
		}

		/// <summary>
		/// Clears the received pivot map and unregisters the client handler. The server broadcast
		/// registration is not removed here.
		/// </summary>
		protected void NetFinalize()
		{
			if(ObjectUtil.IsNotNull(receivedCameras))
				receivedCameras.Clear();

			receivedCameras = null;
			_networkMessageService.UnRegisterClientMessageHandler(receiveCamerasMessageID);
		}
		
		/// <summary>
		/// Sends only the network id of the pivot object. Receivers resolve it to their own copy of
		/// that object.
		/// </summary>
		protected void SendCameras(GameObject localPivots)
		{
			//4. 서버 메시지 핸들러에서 수신, 클라이언트에게 메시지 전달
			NetworkInstanceId id = localPivots.GetComponent<NetworkIdentity>().netId;
			logger.Log(logTag, string.Format("SendCameras [{0}] with id [{1}]", localPivots.name, id.Value));
			_networkMessageService.ClientSendMessageToServer(NetMessageType.VEHICLE_CAMERA_PIVOTS, new NetIdentityNetMessage(id));
		}
		
		protected void ReceiveCameraPivots(BaseNetMessage netMsg) 
		{		
			//5. 클라이언트에게 전달된 메시지에 수신, 카메라 Pivot 등록
			// FindLocalObject defined in UnityEngine.Networking.ClientScene
			NetIdentityNetMessage msg = netMsg as NetIdentityNetMessage;
			// Ignores ids that cannot be resolved locally or that were already registered. This
			// check also ends the exchange: each new peer is answered once with this side's own
			// pivots, and when that answer comes back again it is a duplicate and is dropped.
			GameObject go = ClientScene.FindLocalObject(msg.instanceId);
			logger.Log(logTag, string.Format("ClientScene.FindLocalObject {0}", msg.instanceId));
			if (ObjectUtil.IsNull(go) || receivedCameras.ContainsKey(msg.instanceId))
				return;

			logger.Log(logTag, string.Format("Saving camera pivots {0}", go));
			receivedCameras[msg.instanceId] = go;
			RegisterCameras(go); //6. 카메라 Pivot 등록
			SendCameras(externalCameras); //7.
		}

		/// <summary>
		/// Objects without a NetworkIdentity are skipped. For the others, each pivot is added with
		/// the negation of hasAuthority as the handler's second argument.
		/// </summary>
		protected  void RegisterCameras(GameObject go)
		{
			NetworkIdentity ni = go.GetComponent<NetworkIdentity>();
			if (ni != null) 
			{
				Pivot [] pivots = go.GetComponentsInChildren<Pivot>();
				for(int i=0; i < pivots.Length; i++)
				{
					_pivotHandler.AddPivot(pivots[i],!ni.hasAuthority);
				}

				if (pivots.Length > 0)
					externalCamerasRegistered = true;
			}
		}
	#endregion //NetWork

	}
}
