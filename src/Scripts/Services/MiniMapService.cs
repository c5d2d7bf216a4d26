/*
 * Builds and runs an in-scene minimap. InitializeInScene creates the prefab under this object,
 * centres the map component over the scenery and reports readiness. SetMinimapConfig must then be
 * given a minimap panel descriptor: it binds the map to that panel's UI, adds point-of-interest
 * and vehicle icons, and only after that lets EnableMiniMap show or hide anything. While the map
 * is shown, the "PI" input map is switched off, and OnExerciseEndInScene turns it back on.
 */
using TellaDor.Exceptions;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services
{
    public class MiniMapService : MonoService,IMiniMapService
    {
        [SerializeField] private GameObject _miniMapPrefab = null;
        [SerializeField] private bl_MMItemInfo _playerIcon = null;
        [SerializeField] private bl_MMItemInfo _instructorIcon = null;
        
        public minimap.LogicMinimap MiniMap
        {
            get { return _miniMapComponent; }
        }
        [Inject] private IVehicleService _vehicleService;
        [Inject] private IGameObjectCreationService _gameObjectCreationService;
        [Inject] private IGUIService _guiService;
        [Inject] private IGlobalSceneryService _globalSceneryService;
        [Inject] private IInputMapService _inputMapService;
        
        
        private minimap.LogicMinimap _miniMapComponent;
        private GameObject _minimap;

        private TellaDor.HUD.HDES_IG_MinimapPanel _minimapDescriptor;

        private bool _miniMapConfigured = false;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;
        
        public void EnableMiniMap(bool enabled)
        {
            // Until SetMinimapConfig has stored a descriptor and set this flag, the call returns
            // without touching the object, the panel or the input map.
            if (_miniMapConfigured)
            {
                _minimap.SetActive(enabled);
                // The panel is hidden through its CanvasGroup rather than deactivated: alpha 0, no
                // interaction and no raycast blocking.
                _minimapDescriptor.RootPanel.GetComponent<CanvasGroup>().alpha = (enabled)?1:0;
                _minimapDescriptor.RootPanel.GetComponent<CanvasGroup>().interactable = enabled;
                _minimapDescriptor.RootPanel.GetComponent<CanvasGroup>().blocksRaycasts = enabled;
                // The "PI" map is kept opposite to the minimap's visibility, so showing the map
                // disables that input and hiding it enables it again.
                _inputMapService.SetMapEnabled("PI", !enabled);
            }
        }

        public void SetMinimapConfig(TellaDor.HUD.IHComponentDescriptor descriptor)
        {
            // Descriptors of any other type are ignored, and the minimap stays unconfigured.
            if(descriptor is TellaDor.HUD.HDES_IG_MinimapPanel)
            {
                _minimapDescriptor = (TellaDor.HUD.HDES_IG_MinimapPanel)descriptor;
                _miniMapComponent.MMUIRoot = _minimapDescriptor.Background.GetComponent<RectTransform>();
                _miniMapComponent.MapCanvas = _minimapDescriptor.miniMapCanvas;
                _miniMapComponent.DragArea = _minimapDescriptor.DragArea.GetComponent< minimap.MinimapDragArea > ();
                // Init runs only after the root, canvas and drag area are assigned, and icons are
                // added only after Init.
                _miniMapComponent.Init();  
                EnablePOIIcons();
                CreateIcons();
                _miniMapConfigured = true;
            }
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // When CheckInstance reports an existing instance, the failure goes out through
            // OnServiceFailed and no minimap is created.
            if (CheckInstance())
            {
                if (OnServiceFailed != null)
                    OnServiceFailed(this, SMKExceptionId.TWICE_INIT, SMKExceptionType.NOT_SUPPORTED,
                        $"Service {this.ServiceName} has been instanced twice");
            }
            else
            {
                _minimap = _gameObjectCreationService.Create(_miniMapPrefab);
                transform.AddChildAndResetItsLocalPositionAndRotation(_minimap.transform);
                EnableMiniMap(false);
                _miniMapComponent = _minimap.GetComponentInChildren<minimap.LogicMinimap>();
                // The map component sits over the scenery centre's x and z at a fixed height of
                // 20.
                _miniMapComponent.transform.position = new Vector3(_globalSceneryService.SceneryData.SceneryCentre.x, 20, _globalSceneryService.SceneryData.SceneryCentre.z);
                IsServiceReady = true;
                if(OnServiceReady != null)
                {
                    OnServiceReady(this);
                }
            }
        }

        public void FinalizeInScene()
        {
            
        }

        public void OnExerciseEndInScene()
        {
            _inputMapService.SetMapEnabled("PI", true);
            IsServiceReady = false;
        }


        void CreateIcons()
        {
            // The instructor icon always follows the main vehicle's 3D model.
            _instructorIcon.Target = _vehicleService.MainVehicle.Model3D.transform;
            _miniMapComponent.CreateNewItem(_instructorIcon);

            // With no remote vehicle yet, the player icon is deferred until OnRemoteVehicle fires.
            if (_vehicleService.RemoteMotorVehicle != null)
            {
                Transform toTarget = _vehicleService.RemoteMotorVehicle.GraphicVehicle.transform;
                _playerIcon.Target = toTarget;
                _miniMapComponent.CreateNewItem(_playerIcon);
            }
            else
            {
                _vehicleService.OnRemoteVehicle += OnVehicleReady;
            }
        }

        void EnablePOIIcons()
        {
            // FindObjectsOfType returns only active descriptors in the loaded scenes.
            minimap.PointOfInterestDescriptor[] pois = FindObjectsOfType<minimap.PointOfInterestDescriptor>();
            
            foreach (minimap.PointOfInterestDescriptor p in pois)
            {
                _miniMapComponent.CreateNewItem(p.ItemInfo);
            }
        }
        
        void OnVehicleReady()
        {
            // Unsubscribing first makes this handler run once, so the player icon is added a
            // single time.
            _vehicleService.OnRemoteVehicle -= OnVehicleReady;
            Transform toTarget = _vehicleService.RemoteMotorVehicle.Transform;
            _playerIcon.Target = toTarget;
            _miniMapComponent.CreateNewItem(_playerIcon);
        } 
    }
}
