/*
 * Fits a feedback renderer to the main vehicle's bounds each frame and, when draw is set, also
 * draws those bounds as a gizmo cube. The data comes from the vehicle service. The injected
 * service is read when the orchestrator runs scene initialization, and the inspector-assigned one
 * is read through the context menu. Update and OnDrawGizmos both do nothing until a transform and
 * non-default bounds have been fetched.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace VehicleDynamics
{
    public class VehicleBoundsDebug : MonoBehaviour, IInitializeInScene
    {
        public VehicleService vehicleService;
        private IVehicleService ivehicleService;

        public Transform vehicleTransform;
        public Bounds vehicleBounds;
        
        public Renderer visualFeedback;

        public float sizeModifier = 1.1f;

        public Color color = Color.white;
        
        public bool draw;
        
        [Inject]
        void Inject(IVehicleService vs, IOrchestrator o)
        {
            ivehicleService = vs;
            SubscribeToFlow(o);
        }
        
        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeInitializeInScene(this);
        }

        public void InitializeInScene()
        {
            GetData(ivehicleService);
        }

        void Update()
        {
            // Default Bounds (zero centre and size) counts as "not fetched yet", so bounds that
            // really are all zero are never shown.
            if (vehicleTransform == null || vehicleBounds == default(Bounds))
                return;

            // Scale is the bounds size times sizeModifier, e.g. size (2, 1, 4) with 1.1 gives
            // (2.2, 1.1, 4.4).
            visualFeedback.transform.localScale = vehicleBounds.size * sizeModifier;
            // The bounds centre is in the vehicle's local space, so it is converted to world space
            // before placing the renderer.
            visualFeedback.transform.position = vehicleTransform.TransformPoint(vehicleBounds.center);
            visualFeedback.transform.rotation = vehicleTransform.rotation;
        }

        [ContextMenu("Get Data")]
        void GetData()
        {
            // Uses the serialized vehicleService field rather than the injected one, so the menu
            // works from the inspector.
            GetData(vehicleService);
        }

        void GetData(IVehicleService vs)
        {
            IVehicleTransform tr = vs.MainVehicle.Dynamics.GetInteriorComponent<IVehicleTransform>();
            IVehicleSizeQuery sq = vs.MainVehicle.Dynamics.GetInteriorComponent<IVehicleSizeQuery>();

            vehicleTransform = tr.Transform;
            vehicleBounds = sq.Bounds;
        }
        
        void OnDrawGizmos()
        {
            if (!draw)
                return;

            if (vehicleTransform == null || vehicleBounds == default(Bounds))
                return;

            Gizmos.color = color;
            // Drawing in the vehicle's local space makes the cube follow its position and
            // rotation; the matrix is reset afterwards so later gizmos are unaffected.
            Gizmos.matrix = vehicleTransform.localToWorldMatrix;

            Gizmos.DrawCube(vehicleBounds.center, vehicleBounds.size);
            
            Gizmos.matrix = Matrix4x4.identity;
        }
    }
}
