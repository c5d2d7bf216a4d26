/*
 * Drives a backhoe loader's driver-seat camera as a PlayMaker state action. Zenject calls Resolve,
 * which finds the main vehicle's rotating seat, its backhoe component and its bucket axis, and
 * adds a CameraTarget object under that axis. OnEnter parents the state's owner under the seat and
 * creates a TargetFollower helper. Each LateUpdate first turns the seat toward the reported seat
 * position, then aims the camera. Facing front, the camera eases back to the seat's frame; facing
 * back, it pitches toward the bucket target. Without a main vehicle or descriptor the injected
 * fields stay null, and the seat and camera rotation steps are skipped.
 */
using UnityEngine;
using VehicleDynamics;
using HutongGames.PlayMaker;


using Zenject;

namespace TellaDor.Services.AWSCamera
{
    [ActionCategory("JALTALOR Camera Behaviours")]
    public partial class BackhoeLoaderDriverBehaviourAction : BaseCameraBehaviourAction
    {
        /// <summary>
        /// Object the owner is parented to first on entering; a null value detaches it to the scene
        /// root.
        /// </summary>
        public FsmGameObject Parent;
        /// <summary>
        /// When set, these reset the owner's local position or rotation right after that parenting.
        /// </summary>
        public FsmBool ResetLocalPosition;
        public FsmBool ResetLocalRotation;
        /// <summary>
        /// Turn rate passed to Quaternion.RotateTowards as degrees per second: with 2, a full
        /// 180-degree seat swap takes 90 seconds.
        /// </summary>
        public float timeSmooth = 2;

        IInputService _input;
        /// <summary>
        /// True from OnEnter until the next LateUpdate, which moves the follower out from under the
        /// camera.
        /// </summary>
        bool _first;

        BackhoeLoaderDriverBehaviourData _sfData;
        GameObject _cachedObject;
        Transform _rotatingSeatTransform;
        VehicleDynamics.IBackhoeLoader _backhoe;
        /// <summary>
        /// Helper that sits at the camera's spot but shares the camera's parent, so the camera's
        /// own rotation does not carry along its LookAt result.
        /// </summary>
        GameObject _targetfollower;
        /// <summary>
        /// CameraTarget object under the bucket axis, which the camera pitches toward when the seat
        /// faces back.
        /// </summary>
        Transform _target;
        Transform _currentCameraTransform;

        public override void OnEnter()
        {
            _first = true;

            var cachedObject = Fsm.GetOwnerDefaultTarget(gameObject);
            if (cachedObject != null)
            {
                cachedObject.transform.parent = Parent.Value == null ? null : Parent.Value.transform;

                if (ResetLocalPosition.Value)
                {
                    cachedObject.transform.localPosition = UnityEngine.Vector3.zero;
                }

                if (ResetLocalRotation.Value)
                {
                    cachedObject.transform.localRotation = UnityEngine.Quaternion.identity;
                }
            }

            // The cast throws InvalidCastException if the state's data is not
            // BackhoeLoaderDriverBehaviourData.
            _sfData = (BackhoeLoaderDriverBehaviourData)cameraBehaviourData.Value;
            _cachedObject = Fsm.GetOwnerDefaultTarget(gameObject);
            // The owner ends up under the rotating seat, so turning the seat carries the camera
            // with it. If Resolve found no seat, this assigns null and detaches the owner.
            _cachedObject.transform.parent = _rotatingSeatTransform;
            _currentCameraTransform = _cachedObject.transform;
            // Starts from the seat's current rotation, so nothing turns until the backhoe reports
            // a seat position.
            _targetRotation = _rotatingSeatTransform == null ? UnityEngine.Quaternion.identity : _rotatingSeatTransform.localRotation;

            // The follower is made only once and is reused when the state is entered again. It
            // starts as a child of the camera with an identity local pose, so it sits exactly at
            // the camera.
            if(_targetfollower == null)
            {
                _targetfollower = new UnityEngine.GameObject("TargetFollower");
                _targetfollower.transform.SetParent(_currentCameraTransform);
                TransformUtils.ResetLocalTransform(_targetfollower.transform);
            }
        }

        public override void OnLateUpdate()
        {
            if (_first)
            {
                // SetParent keeps world pose by default, so the follower stays at the camera's
                // spot but no longer inherits the camera's later rotations.
                _targetfollower.transform.SetParent(_currentCameraTransform.parent);
                _first = false;
            }

            // The seat turns before the camera is aimed, so the follower's LookAt in the second
            // step sees this frame's seat rotation.
            DoRotatingSeatBehaviour();
            DoExcavatorFollowingCameraBehaviour();
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void Init(FsmState state)
        {
            base.Init(state);
        }

        /// <summary>
        /// Zenject injection. The vehicle service is optional; without a main vehicle, or without a
        /// BackhoeLoaderDescriptor on its model, every field set here stays unset.
        /// </summary>
        [Inject]
        void Resolve([InjectOptional] VehicleDynamics.IVehicleService vehicleService, TellaDor.Services.IContextService context, IInputService inputService)
        {
            if (vehicleService == null || vehicleService.MainVehicle == null) return;

            var backhoeLoaderDescriptor = vehicleService.MainVehicle.Model3D.GetComponent<BackhoeLoaderDescriptor>();
            if (backhoeLoaderDescriptor != null)
            {
                _input = inputService;
                _rotatingSeatTransform = backhoeLoaderDescriptor.RotatingSeat;
                _backhoe = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.IBackhoeLoader>();

                GameObject goTarget = new GameObject("CameraTarget");
                goTarget.transform.SetParent(backhoeLoaderDescriptor.ExcavatorBucketAxis);
                TransformUtils.ResetLocalTransform(goTarget.transform);
                // Puts the target 0.75 along the bucket axis's local -Y and 0.5 along its local
                // +Z.
                goTarget.transform.localPosition = new UnityEngine.Vector3(0f, -0.75f, 0.5f);
                _target = goTarget.transform;
            }
        }

        private void DoRotatingSeatBehaviour()
        {
            if (ObjectUtil.IsNotNull(_backhoe))
            {
                // Front maps to the seat's identity rotation, and back maps to a 180-degree turn
                // about Y.
                _targetRotation = (_backhoe.SeatPosition == VehicleDynamics.BackhoeLoader.SeatPositionType.front)
                    ? UnityEngine.Quaternion.Euler(0f, 0f, 0f)
                    : UnityEngine.Quaternion.Euler(0f, 180f, 0f);
            }

            // Skipped once the seat has arrived. Each frame moves at most deltaTime × timeSmooth
            // degrees; at 60 fps with timeSmooth 2 that is about 0.033 degrees.
            if (_rotatingSeatTransform != null && _rotatingSeatTransform.localRotation != _targetRotation)
            {
                _rotatingSeatTransform.localRotation = UnityEngine.Quaternion.RotateTowards(_rotatingSeatTransform.localRotation, _targetRotation,
                    UnityEngine.Time.deltaTime * timeSmooth);
            }

            // Facing front, the camera's local rotation eases back to identity, undoing any pitch
            // left over from the back-facing follow.
            if (ObjectUtil.IsNotNull(_backhoe) && _backhoe.SeatPosition == VehicleDynamics.BackhoeLoader.SeatPositionType.front)
            {
                _currentCameraTransform.localRotation = UnityEngine.Quaternion.RotateTowards(_currentCameraTransform.localRotation,
                    UnityEngine.Quaternion.identity, UnityEngine.Time.deltaTime * timeSmooth);
            }
        }

        private void DoExcavatorFollowingCameraBehaviour()
        {
            if (ObjectUtil.IsNotNull(_backhoe) && _backhoe.SeatPosition == VehicleDynamics.BackhoeLoader.SeatPositionType.back)
            {
                // LookAt sets the follower's world rotation. Its local rotation is then relative
                // to the seat, the same parent as the camera.
                _targetfollower.transform.LookAt(_target);
                // Only the pitch comes from the follower; the camera keeps its own yaw and roll,
                // so it tilts to track the bucket without swinging sideways.
                UnityEngine.Quaternion targetRotation = UnityEngine.Quaternion.Euler(_targetfollower.transform.localRotation.eulerAngles.x,
                    _currentCameraTransform.localRotation.eulerAngles.y,
                    _currentCameraTransform.localRotation.eulerAngles.z);

                // Eases at the same degrees-per-second rate as the seat turn.
                _currentCameraTransform.localRotation = UnityEngine.Quaternion.RotateTowards(_currentCameraTransform.localRotation,
                    targetRotation,
                    UnityEngine.Time.deltaTime * timeSmooth);
            }
        }
    }
}
