/*
 * Creates the editor's main logic camera through an injected factory and keeps its Unity Camera,
 * fly and ortho camera components and PlayMaker state machine at hand for the training manager
 * editor. InitializeInScene has to run first: it builds the camera from the stored setting and
 * from parameters made from the two configurations, caches the components, sets the ready flag and
 * raises OnServiceReady. Start, ToggleCameraLayer, ToggleVegetation and UpdateCameraPosition all
 * work on those cached references, and OnExerciseEndInScene clears the ready flag again.
 */
using TellaDor.SimulatorModes;
using TellaDor.Services.AWSCamera;
using TellaDor.Services.Vegetation;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    public class TrainingManagerEditorCameraService : IAWSCameraService, ITmEditorCameraService
    {
        [Inject]
        IFactory<LogicCameraSetting, CamParams, ILogicCamera>   logicCameraFactory;
        [Inject]
        TellaDor.Configuration.IConfiguration                    configuration;
        [Inject]
        private IVegetationService                              vegetationService;

        LogicCameraSetting                                      _cameraSetting;
        TmCameraModes                                           _cameraMode;
        FlyCamera                                               _flyCamera;
        OrthoCamera                                             _orthoCamera;
        Camera                                                  _cam;
        PlayMakerFSM                                            _camFsm;
        SimpleLogicCamera                                       _mainCamera;
        
        public event ServiceReady                               OnServiceReady;
        public event ServiceInitializationFailed                OnServiceFailed;

        public event CameraPivotChanged                         OnCameraPivotChanged;
        public event LogicCameraCreated                         OnCameraCreated;
        public event CeilingChanged                             OnCeilingChanged;

        public string                                           ServiceName { get { return GetType().ToString(); } }
        public bool                                             IsServiceReady { get; private set; }

        public Transform                                        MainCamera
        {
            // Gives null until InitializeInScene has set the logic camera, instead of
            // dereferencing an unset field.
            get { return (_mainCamera == null) ? (null) : (_mainCamera.transform); }
        }

        public ILogicCamera                                     MainLogicCamera
        {
            get { return (_mainCamera); }
        }

        public GameObject                                       CurrentPivot { get; private set; }


        public Camera                                           GetCamera()
        {
            return _cam;
        }
        
        public void                                             InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // The cast needs the factory to return a SimpleLogicCamera, else it throws
            // InvalidCastException; the component lookups below read from that camera's GameObject
            // and give null for any component it lacks.
            _mainCamera = (SimpleLogicCamera)logicCameraFactory.Create(_cameraSetting, new CamParams(configuration, exerciseConfiguration));
            _camFsm = _mainCamera.GetComponent<PlayMakerFSM>();
            _flyCamera = _mainCamera.gameObject.GetComponent<FlyCamera>();
            _orthoCamera = _mainCamera.gameObject.GetComponent<OrthoCamera>();
            _cam = _mainCamera.gameObject.GetComponent<Camera>();

            // The flag is set and OnServiceReady raised only after every reference is cached, so
            // listeners get a usable camera; the null check skips raising when nobody subscribed.
            IsServiceReady = true;
            if (OnServiceReady != null)
                OnServiceReady(this);
        }

        public void Start()
        {
            // Sends the Start event to the camera's state machine, which exists only after
            // InitializeInScene.
            _camFsm.SendEvent("Start");
        }
        
        public void                                             FinalizeInScene()
        { }

        public void                                             OnExerciseEndInScene()
        {
            IsServiceReady = false;
        }

        public Pivot NextPivot(PIVOT_TYPE pType)
        {
            return null;
        }

        public void ChangeBehaviour(CAMERA_BEHAVIOUR behaviour, GameObject target, Pivot pivot)
        {
        }

        public void ChangeBehaviour(ICameraBehaviourData behaviourData, GameObject target, Pivot pivot)
        {
        }

        public void EnableCameras(bool enable)
        {
        }

        public void EnablePassengerCamera(bool enable)
        {
        }

        public void EnableCamerasWithLayer(bool enable, string layer)
        { }

        public void Dispose()
        {
        }

        public void ChangeCameraMode(TmCameraModes cameraMode)
        {
            _cameraMode = cameraMode;
        }

        public void ToggleCameraLayer(string layer)
        {
            if (ObjectUtil.IsNull(_cam))
                return;
            // XOR flips one bit, so repeated calls alternate: layer 8 gives 1 << 8 = 256 and
            // toggles that layer in or out of what the camera draws. An unknown name makes
            // NameToLayer return -1, and C# masks the shift count, so bit 31 flips instead.
            _cam.cullingMask ^= 1 << LayerMask.NameToLayer(layer);
        }

        /// <summary>
        /// Tracks whether _cam is registered with the vegetation service; starting at true means
        /// the first ToggleVegetation call removes it.
        /// </summary>
        private bool isCameraAdded = true;

        public void ToggleVegetation()
        {
            if (isCameraAdded)
                vegetationService.RemoveCamera(_cam);
            else
                vegetationService.AddCamera(_cam);
            isCameraAdded = !isCameraAdded;
        }

        public void UpdateCameraPosition(Vector3 vector3)
        {
            _mainCamera.transform.position = vector3;
        }

        public void OnBreathalyerLevel(BreathalyzerLevel level)
        {

        }

        public void OnTirednessLevel(TirednessLevel level)
        {

        }

        public void OnNextBreathalyerLevel(bool nextLevel)
        {
        }

        public void OnNextTirednessLevel(bool nextLevel)
        {
        }
    }
}
