using UnityEngine;

// The project's camera behaviour settings (assets listed in a vehicle's camera settings): which behaviour the
// logic camera's FSM runs, and the target and pivot it is run with.
namespace TellaDor.Services.AWSCamera
{
    public interface ICameraBehaviourData
    {
        CAMERA_BEHAVIOUR Behaviour { get; }
        GameObject Target { get; set; }
        Pivot Pivot { get; set; }
    }

    public abstract class AbstractCameraBehaviourData : ScriptableObject, ICameraBehaviourData
    {
        [SerializeField]
        private CAMERA_BEHAVIOUR behaviour;

        public CAMERA_BEHAVIOUR Behaviour { get { return behaviour; } }

        public GameObject Target { get; set; }

        public Pivot Pivot { get; set; }
    }
}
