// Stand-in for Runtime Transform Gizmos (RTG): the gizmo engine creating move/rotate/scale gizmos bound to a target object.
// Nothing is drawn or dragged: a gizmo holds whether it is enabled and which object it works on.
using UnityEngine;

namespace RTG
{
    public class Gizmo
    {
        public bool IsEnabled { get; private set; }

        public void SetEnabled(bool isEnabled) => IsEnabled = isEnabled;
    }

    public enum TransformGizmoKind { Move, Rotation, Scale }

    public class ObjectTransformGizmo
    {
        public readonly Gizmo Gizmo = new Gizmo();
        public readonly TransformGizmoKind Kind;
        public GameObject TargetObject { get; private set; }

        public ObjectTransformGizmo(TransformGizmoKind kind) { Kind = kind; }

        public void SetTargetObject(GameObject targetObject) => TargetObject = targetObject;
    }

    public class RTGizmosEngine : MonoBehaviour
    {
        static RTGizmosEngine instance;

        public static RTGizmosEngine Get
        {
            get
            {
                if (instance == null) instance = new GameObject("RTGizmosEngine").AddComponent<RTGizmosEngine>();
                return instance;
            }
        }

        void Awake()
        {
            if (instance == null) instance = this;
        }

        public ObjectTransformGizmo CreateObjectMoveGizmo() => new ObjectTransformGizmo(TransformGizmoKind.Move);
        public ObjectTransformGizmo CreateObjectRotationGizmo() => new ObjectTransformGizmo(TransformGizmoKind.Rotation);
        public ObjectTransformGizmo CreateObjectScaleGizmo() => new ObjectTransformGizmo(TransformGizmoKind.Scale);
    }

    // The camera the gizmos are seen through.
    public class RTFocusCamera : MonoBehaviour
    {
        public Camera TargetCamera { get; private set; }

        public void SetTargetCamera(Camera camera) => TargetCamera = camera;
    }
}
