/*
 * Drives the training-exercise editor scene. It sets up the camera, restored items, routes,
 * command history and transform gizmos once per context, then turns clicks, keys and gizmo
 * releases into editor actions. A click either places a copy of the armed asset, is ignored while
 * a gizmo is shown, or opens the add-item panel near the cursor. Creates, deletes, moves,
 * rotations and scales go through Execute as command objects on a CommandManager component, which
 * is what Undo and Redo step through. The flags _createPrefabOnClick and gizmoShowing gate clicks,
 * undo/redo and Escape handling.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Xml.Serialization;
using TrainingManager;
using RouteCreator;
using RTG;
using TellaDor.Configuration;
using TellaDor.Services.Locutions;
using TellaDor.Services.Registry;
using Sirenix.Serialization;
using TMCommand;
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;
using Zenject;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Service that manages all the logic related to any TrainingManager Exercise
    /// </summary>
    public class TrainingManagerEditorSceneService : MonoService, ITrainingManagerEditorSceneService
    {
         [Inject]
        private ITrainingManagerEditorGlobalService _trainingManagerGlobalService = null;
        [Inject]
        private IContextService _context = null;
        [Inject]
        private ISpawnPointService _spawnPointService = null;
        [Inject]
        private IAWSCameraService _trainingManagerCameraService = null;
        [Inject]
        private IRegistryService _registryService = null;
        [Inject]
        private IGUIService _guiService = null;
        [Inject]
        private IOrchestrator _orchestrator = null;
        [Inject]
        private IInputService _inputService = null;
        [Inject]
        private IInputMapService _inputMapService = null;
        [Inject]
        private TMRuntimeMenu _tmRuntimeMenu = null;
        [Inject]
        private global::TrainingManager.TMInputToEntitiesManager _tmInputToEntitiesManager = null;
        [Inject]
        private DiContainer container = null;
        [Inject]
        private AddItemController _addItemController = null;

        [SerializeField]
        private RouteCreatorManager routeCreator = null;

        [SerializeField]
        private ItemCreatorManager itemCreator = null;
        private PanelController itemOptionsPanel = null;

        /// <summary>
        /// Concrete views of the injected global and camera services, filled by as-casts in
        /// InitializeInScene; they stay null if the injected objects are other implementations, and
        /// later calls through them would then throw.
        /// </summary>
        private TrainingManagerEditorGlobalService _tmGlobalService;
        private TrainingManagerEditorCameraService _tmCameraService;

        /// <summary>
        /// When true, each ground click places another copy of _prefabToCreate; it is set by
        /// CreateItem for assets and cleared by Escape, Undo, Redo and EnableCreateOnClick(false).
        /// </summary>
        private bool _createPrefabOnClick = false;
        private GameObject _prefabToCreate;
        private TMItemType _itemTypeToCreate;

        /// <summary>
        /// Added as a component only in InitializeInScene, so Execute, Undo and Redo need that call
        /// to have run first.
        /// </summary>
        private TMCommand.CommandManager tmCommandManager;

        ObjectTransformGizmo objectMoveGizmo;
        ObjectTransformGizmo objectRotationGizmo;
        ObjectTransformGizmo objectScaleGizmo;

        /// <summary>
        /// Object the currently shown gizmo acts on; cleared by FreeGizmo once its change has been
        /// turned into a command.
        /// </summary>
        GameObject gizmoTargetObject;

        private bool gizmoShowing = false;

        public GameObject SpawnPointPrefab
        {
            get { return itemCreator.GetPrefab(TMItemType.SpawnPoint); }
        }

        public GameObject TriggerPrefab
        {
            get { return itemCreator.GetPrefab(TMItemType.Trigger); }
        }

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {

            // A second instance in the same context raises a fatal failure and skips all setup, so
            // OnServiceReady is never raised for it.
            if(CheckInstance()) // One instance per context
            {
                if(OnServiceFailed != null) OnServiceFailed(this, TellaDor.Services.ErrorCode.OrchestratorServiceMultipleInstance, TellaDor.Services.ErrorType.Fatal, string.Format("Service {0} has been instanced twice", ServiceName));
            }
            else
            {
                // Deregistered in HideLoadingScreen
                _orchestrator.OnLoadComplete += HideLoadingScreen;

                _tmGlobalService = _trainingManagerGlobalService as TrainingManagerEditorGlobalService;
                _tmCameraService = _trainingManagerCameraService as TrainingManagerEditorCameraService;

                _tmCameraService.ChangeCameraMode(TmCameraModes.Mode2D);
                // The exercise parameter SPAWN_POINT picks the spawn point the camera starts over;
                // when it is absent index 1 is used, and Convert.ToInt32 throws on a non-numeric
                // value.
                var parameters = _context.OriginalExerciseParameteres;
                string pValue = "";
                
                if (!parameters.TryGetValue("SPAWN_POINT", out pValue))
                {
                    pValue = "1"; // Default Spawn Point
                }

                var spawnPoint = _spawnPointService.GetSpawnPointByIndex(Convert.ToInt32(pValue));
                // The camera is placed 40 units straight above the spawn point, e.g. a spawn at
                // (10,0,5) gives (10,40,5), which suits the 2D mode set just before.
                _tmCameraService.UpdateCameraPosition(spawnPoint.CalculatedSpawnPoint + new Vector3(0,40,0));
                
                _tmCameraService.Start();

                // Subscribed only after the camera is started and before the add-item controller
                // gets its canvas camera, so clicks are handled from here on.
                _tmInputToEntitiesManager.OnClick += OnClick;

                _addItemController.SetCanvasCamera(_tmCameraService.GetCamera());

                // Restore items
                itemCreator.Restore();

                // Routes                
                InitRouteCreator();

                _tmRuntimeMenu.RestoreGlobalScripts();

                // Commands
                tmCommandManager = gameObject.AddComponent<CommandManager>();

                // Gizmos are built after the camera service is started because InitGizmos points
                // the gizmo focus camera at it.
                InitGizmos();

                // Physics raycasts ignore trigger colliders while editing; FinalizeInScene sets
                // this back to true.
                Physics.queriesHitTriggers = false;

                IsServiceReady = true;
                if(OnServiceReady != null) OnServiceReady(this);
            }
        }

        private void HideLoadingScreen()
        {
            // Unsubscribes itself so the screens are hidden on the first load completion only.
            _orchestrator.OnLoadComplete -= HideLoadingScreen;

            _guiService.HideAllScreens();
        }

        private void InitRouteCreator()
        {
            routeCreator.InitializeInScene();
            // Removed again in FinalizeInScene.
            routeCreator.onUserVehicleRouteCompleted += UserVehicleRouteCompletedHandler;
        }

        private void UserVehicleRouteCompletedHandler(Route route)
        {
            // Create spawn point at the initial route position / rotation
            Quaternion initRotation = route.InitialRotation();
            // The spawn point is placed at the first route point, facing along the route's initial
            // rotation; CreateItem with a spawn-point type also disarms create-on-click and hides
            // the add-item panel.
            CreateItem(null, TMItemType.SpawnPoint, route[0].position, initRotation);

            // Runs after the spawn point has been created, passing the same rotation as Euler
            // angles.
            _tmGlobalService.TMSpawnPointsManager.SwapLastToFirstAndSetAsInitial(initRotation.eulerAngles);
        }

        public void FinalizeInScene()
        {
            Physics.queriesHitTriggers = true;

            _tmRuntimeMenu.Dispose();

            // Dereference Events
            routeCreator.onUserVehicleRouteCompleted -= UserVehicleRouteCompletedHandler;
            routeCreator.FinalizeInScene();
        }

        private void OnLoad(UnityEngine.Object[] objects)
        {
            IsServiceReady = true;
            if(OnServiceReady != null) OnServiceReady(this);
        }

        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
        }

        public void OnClick(Vector3 ground, GameObject hitObject, int key)
        {
            // Create mode takes priority: the click places the armed prefab through a
            // CreateItemCommand and no panel opens.
            if (_createPrefabOnClick)
            {
                CreateSelectedItem(ground);
            }
            else
            {
                // If gizmo is active, click will interact with it and won't open Add Item panel
                if (GizmoShowing)
                {
                    return;
                }

                // The add-item panel is placed in screen space near the mouse, while the
                // controller object itself moves to the clicked ground point.
                Vector3 panelPosition = CalculatePanelPosition(_addItemController.GetPanelTransform());

                _addItemController.GetPanelTransform().position = panelPosition;
                _addItemController.gameObject.transform.position = ground;
                _addItemController.EnablePanelRecursively(false);
                _addItemController.EnablePanel(true);
                    
                // Keyboard mapping is turned off while the add-item panel is open; ShowGizmo turns
                // it back on.
                _inputMapService.SetKeyboardMapEnabled(false);
                
                HideItemOptionsPanel();
            }
        }

        public PanelController ItemOptionsPanel
        {
            get { return itemOptionsPanel; }
            set {
                // The panel being replaced is closed first; HideItemOptionsPanel clears the field,
                // and the new value is stored after it.
                HideItemOptionsPanel();
                this.itemOptionsPanel = value;
            }
        }

        /// <summary>
        /// Starts from the mouse position and flips the panel to the other side of the cursor on an
        /// axis where it would leave the screen. Example: screen width 1920, mouse x 1800, panel
        /// width 300 gives 2100 &gt; 1920, so x becomes 1500; mouse y 100 and panel height 250 give
        /// -150 &lt; 0, so y becomes 350.
        /// </summary>
        private Vector3 CalculatePanelPosition(Transform panelTransform)
        {
            var position = UnityEngine.Input.mousePosition;
            Rect panelRect = (panelTransform as RectTransform).rect;

            // If the panel doesnt fit on the width, set the x position to fit in the screen
            if (position.x + panelRect.width > Screen.width)
                position.x -= panelRect.width;

            // If the panel doesnt fit on the height, set the y position to fit in the screen
            if (position.y - panelRect.height < 0)
                position.y += panelRect.height;
            
            return position;
        }

        public GameObject CreateItem(GameObject prefab, TMItemType type, Vector3 ground, Quaternion q)
        {
            // A null prefab means the default prefab registered for the type, as used for spawn
            // points and triggers.
            prefab = prefab == null ? itemCreator.GetPrefab(type) : prefab;
            var go = itemCreator.CreateItem(prefab, type, ground, q);
            // Only assets arm create-on-click, remembering the prefab and type so later ground
            // clicks place more copies; any other type disarms it.
            _createPrefabOnClick = type == TMItemType.Asset;
            if (_createPrefabOnClick)
            {
                _prefabToCreate = prefab;
                _itemTypeToCreate = type;
            }

            _addItemController.EnablePanel(false);
            return go;
        }

        public void Execute(ITMCommand command)
        {
            tmCommandManager.Execute(command);
        }

        /// <summary>
        /// Ignored while a gizmo is shown or a develop panel is open; a successful call also
        /// disarms create-on-click.
        /// </summary>
        public void Undo()
        {
            if (!GizmoShowing && !_tmRuntimeMenu.IsAnyDevelopPanelOpen())
            {
                tmCommandManager.Undo();
                _createPrefabOnClick = false;
            }
        }

        public void Redo()
        {
            if (!GizmoShowing && !_tmRuntimeMenu.IsAnyDevelopPanelOpen())
            {
                tmCommandManager.Redo();
                _createPrefabOnClick = false;
            }
        }

        public void DeleteItem(GameObject item, TMItemType itemType, string guid = "")
        {
            GameObject prefab = null;
            // The prefab of the deleted item is looked up and handed to the command with the item;
            // only the asset case uses guid, and other item types leave prefab null.
            switch(itemType)
            {
                case TMItemType.SpawnPoint:
                    prefab = itemCreator.GetPrefab(TMItemType.SpawnPoint);
                    break;
                case TMItemType.Trigger:
                    prefab = itemCreator.GetPrefab(TMItemType.Trigger);
                    break;
                case TMItemType.Asset:
                    prefab = _registryService.GetGameObjectByGUID(guid, RegistryType.TrainingManager);
                    break;
            }

            var command = new DeleteItemCommand(item, prefab);
            Execute(command);
        }

        public void CreateUserVehicleRoute()
        {
            routeCreator.CreateUserVehicleRoute();
        }

        public void CreateTrafficRoute(IEnumerable<TrafficVehicleInfo.Id> trafficVehicles)
        {
            routeCreator.CreateTrafficRoute(trafficVehicles);
        }

        // Transform Gizmos

        private void InitGizmos()
        {

            // The gizmo runtime is built from a Resources prefab; if instantiation yields null the
            // method stops and the three gizmo fields stay null.
            GameObject rtg_prefab = Instantiate(Resources.Load("Prefabs/tm_RTGApp")) as GameObject;

            if (rtg_prefab == null)
            {
                Debug.LogError("Couldn't instantiate Runtime Transform Gizmos!");
                return;
            }

            RTFocusCamera rtFocusCamera = rtg_prefab.GetComponentInChildren<RTFocusCamera>();
            rtFocusCamera.SetTargetCamera(_tmCameraService.GetCamera());

            // From now, Gizmos can be instantiated and managed like any other Unity resource.
            RTGConfigure.ConfigureRTG();
           
            // All three gizmos are created disabled; ShowGizmo enables one on demand and FreeGizmo
            // disables it again.
            objectMoveGizmo = RTGizmosEngine.Get.CreateObjectMoveGizmo();
            objectMoveGizmo.Gizmo.SetEnabled(false);
            
            objectRotationGizmo = RTGizmosEngine.Get.CreateObjectRotationGizmo();
            objectRotationGizmo.Gizmo.SetEnabled(false);

            objectScaleGizmo = RTGizmosEngine.Get.CreateObjectScaleGizmo();
            objectScaleGizmo.Gizmo.SetEnabled(false);
        }

        /// <summary>
        /// Gets if a Gizmo is being used
        /// </summary>
        public bool GizmoShowing
        {
            get => gizmoShowing;
            // Every change also makes the runtime menu recheck its buttons, since its interaction
            // depends on whether a gizmo is in use.
            set
            {
                gizmoShowing = value;

                _tmRuntimeMenu.CheckButtonInteraction();
            }

        }

        /// <summary>
        /// Showing gizmo on selected object
        /// </summary>
        /// <param name="objectTransformGizmo"></param>
        /// <param name="targetObject"></param>
        public void ShowGizmo(ObjectTransformGizmo objectTransformGizmo, GameObject targetObject)
        {
            // Targets and enables the given gizmo, records the target for the later command, and
            // turns keyboard mapping on for the arrow and rotate keys.
            objectTransformGizmo.SetTargetObject(targetObject);
            objectTransformGizmo.Gizmo.SetEnabled(true);            
            GizmoShowing = true;

            gizmoTargetObject = targetObject;

            // To rotate and arrow keys
            _inputMapService.SetKeyboardMapEnabled(true);
        }

        Vector3 moveGizmoOriginalValues;
        public void ShowMoveGizmo(GameObject targetObject)
        {
            ShowGizmo(objectMoveGizmo, targetObject);
            // The starting position is stored right after showing the gizmo, before any drag, so
            // MoveItem can record old and new values.
            moveGizmoOriginalValues = targetObject.transform.position;
        }

        Quaternion rotationGizmoOriginalValues;
        public void ShowRotationGizmo(GameObject targetObject)
        {
            ShowGizmo(objectRotationGizmo, targetObject);
            // Starting rotation, later passed as the old value to RotateItemCommand.
            rotationGizmoOriginalValues = targetObject.transform.rotation;
        }

        Vector3 scaleGizmoOriginalValues;
        public void ShowScaleGizmo(GameObject targetObject)
        {
            ShowGizmo(objectScaleGizmo, targetObject);
            // Starting local scale, later passed as the old value to ScaleItemCommand.
            scaleGizmoOriginalValues = targetObject.transform.localScale;
        }

        /// <summary>
        /// Executes the Gizmo on release event and generates a new command
        /// </summary>
        private void ResolveGizmo()
        {
            // Checked in the order move, rotation, scale; only the first enabled gizmo is resolved
            // per call.
            if (objectMoveGizmo.Gizmo.IsEnabled)
            {
                MoveItem();
            }
            else
            if (objectRotationGizmo.Gizmo.IsEnabled)
            {
                RotateItem();
            }
            else
            if (objectScaleGizmo.Gizmo.IsEnabled)
            {
                ScaleItem();
            }
        }

        private void MoveItem()
        {
            if (gizmoTargetObject != null)
            {
                // The object has already been moved by the gizmo; the command gets the stored
                // start and the current position so the change can be undone.
                var command = new MoveItemCommand(gizmoTargetObject, moveGizmoOriginalValues, gizmoTargetObject.transform.position);
                Execute(command);
            }

            // The gizmo is released even when its target is gone.
            FreeGizmo(objectMoveGizmo);
        }

        private void RotateItem()
        {
            if (gizmoTargetObject != null)
            {                
                var command = new RotateItemCommand(gizmoTargetObject, rotationGizmoOriginalValues, gizmoTargetObject.transform.rotation);
                Execute(command);
            }

            FreeGizmo(objectRotationGizmo);
        }

        private void ScaleItem()
        {
            if (gizmoTargetObject != null)
            {
                var command = new ScaleItemCommand(gizmoTargetObject, scaleGizmoOriginalValues, gizmoTargetObject.transform.localScale);

                Execute(command);
            }

            FreeGizmo(objectScaleGizmo);
        }

        private void FreeGizmo(ObjectTransformGizmo objectTransformGizmo)
        {
            objectTransformGizmo.Gizmo.SetEnabled(false);
            GizmoShowing = false;
            gizmoTargetObject = null;
        }

        // Generics
        
        void Update()
        {
            // Unselect item
            if (_inputService.GetButtonDown((int)ButtonPad.ESCAPE))
            {
                // Escape disarms create-on-click and, when a gizmo is shown, commits its change as
                // a command and hides it.
                _createPrefabOnClick = false;

                if(GizmoShowing)
                {
                    ResolveGizmo();
                }
            }
            
            // Undo
            if(_inputService.GetButtonDown((int)ButtonPad.CUT))
            {
                Undo();
            }

            // Redo
            if (_inputService.GetButtonDown((int)ButtonPad.PASTE))
            {
                Redo();
            }
        }
        public void EnableCreateOnClick(bool enable)
        {
            _createPrefabOnClick = enable;
        }

        public void CreateSelectedItem(Vector3 ground)
        {
            // Uses the prefab and type stored by CreateItem and passes this service to the
            // command.
            var command = new CreateItemCommand(_prefabToCreate, _itemTypeToCreate, ground, this);
            Execute(command);
        }

        public bool IsItemSelected()
        {
            // True while an asset is armed for placement or a gizmo is shown.
            return _createPrefabOnClick || GizmoShowing;
        }

        /// <summary>
        /// Hides or disable current opened ItemOptionsPanel
        /// </summary>
        public void HideItemOptionsPanel()
        {
            if (itemOptionsPanel == null) return;

            // A route-editing panel is closed through its parent popup, an item panel is disabled
            // with its children, and any other panel is only dropped from the field.
            if(itemOptionsPanel is global::EditRoutePanelController)
            {
                itemOptionsPanel.GetComponentInParent<EditRoutePopupUI>().Close();
            }
            else if (itemOptionsPanel is ItemController)
            {
                itemOptionsPanel.EnablePanelRecursively(false);
            }

            itemOptionsPanel = null;
        } 
    }
}
