/*
 * Turns a press of input button 280 into a world-space point. Initialize subscribes to the camera
 * and vehicle ready events, and OnDestroy removes those handlers. Once the camera service reports
 * ready, each Update checks the button. On a press with the mouse inside the screen and not over
 * UI, a ray from the main camera through the cursor is cast, and the hit point goes to OnClick
 * with the button code. When the vehicle service is ready, colliders on the main vehicle are
 * disabled, except those on the P_UserVehicle layer.
 */
using System.Linq;
using UIWidgets;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
using TellaDor.Services;
using VehicleDynamics;
using Perception;

namespace TrainingManager
{
    public partial class TMInputToEntitiesManager : MonoBehaviour, IInitializable
    {
        public LayerMask layerMask;
        public float maxDistance = 500f;
        
        [Inject]
        IInputService
            inputService;
        [Inject]
        IAWSCameraService cameraService;

        [Inject]
        IVehicleService vehicleService;

        bool serviceReady = false;
        bool isPerformingOperations;
        bool isInitialized;
        Camera camera;
        
        public void Initialize()
        {
            cameraService.OnServiceReady += HandleOnCameraServiceReady;
            vehicleService.OnServiceReady += HandleOnVehicleServiceReady;

        }
        /// <summary>
        /// The camera is cached here; until then Update returns early, since TryToNotify needs it.
        /// </summary>
        void HandleOnCameraServiceReady(IService service)
        {
            camera = cameraService.MainCamera.GetComponent<Camera>();
            serviceReady = true;
        }

        void HandleOnVehicleServiceReady(IService service)
        {
            EnableUserVehiclePerceptionColliders(false);
        }

        void TryToNotify(int key)
        {
            Rect screenRect = new Rect(0, 0, Screen.width, Screen.height);
            if (!screenRect.Contains(Input.mousePosition)) return;

            // Clicks that land on UI elements are not passed into the world.
            if ( EventSystem.current.IsPointerOverGameObject() ) return;

            isPerformingOperations = true;
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // This local mask of -1 has every bit set, so the ray tests all layers, and trigger
            // colliders count as hits.
            var layerMask = -1;
            if (Physics.Raycast(ray, out hit, maxDistance, layerMask, QueryTriggerInteraction.Collide))
            {
                NotifyEvent(hit.point, null, key);
            }
            isPerformingOperations = false;

        }

        /// <summary>
        /// Colliders on the P_UserVehicle layer are left as they are; every other collider on the
        /// vehicle is set to the given state.
        /// </summary>
        private void EnableUserVehiclePerceptionColliders(bool enable)
        {
            foreach (var collider in vehicleService.MainVehicle.GetComponentsInVehicle<Collider>())
            {
                if(LayerMask.LayerToName(collider.gameObject.layer) != "P_UserVehicle")
                    collider.enabled = enable;
            }
        }

        bool IsTagged(Collider collider, Tags tag)
        {
            var mt = collider.gameObject.GetComponent<MultiTag>();

            // True only when the object carries a MultiTag that contains the tag.
            return mt != null && mt.ContainsTag(tag);
        }

        void Update()
        {
            if (!serviceReady) return;

            if (isInitialized && isPerformingOperations) return;

            if (inputService.GetButtonDown(280))
                TryToNotify(280);
        }

        void NotifyEvent(Vector3 point, GameObject go, int key)
        {
            // TryToNotify always passes a null game object; no event is raised when there are no
            // subscribers.
            OnClick?.Invoke(point, go, key);
        }

        void OnEnable()
        {
            isInitialized = true;
        }

        void OnDisable()
        {
            isInitialized = false;
        }    

        void OnDestroy()
        {
            cameraService.OnServiceReady -= HandleOnCameraServiceReady;
            vehicleService.OnServiceReady -= HandleOnVehicleServiceReady;
        }
    }
}
