/*
 * While EnableBehaviour is set, each update eases the owner's local rotation toward a yaw target
 * picked from the two rotate buttons, or back to a rest rotation when neither is held. The rest
 * rotation is taken from the owner's local Euler angles on enter, and later replaced when the
 * camera service reports a driving pivot change. Zenject must call Resolve before OnEnter, because
 * OnEnter subscribes through the camera service. OnExit removes that subscription, so pivot events
 * stop once the state is left.
 */
using UnityEngine;
using HutongGames.PlayMaker;


using Zenject;

namespace TellaDor.Services.AWSCamera
{
    [ActionCategory("JALTALOR Camera Behaviours")]
    public partial class CameraRotationByInputAction : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;
        public FsmFloat RotationSmoothness;
        public FsmFloat RotationLimitLeft;
        public FsmFloat RotationLimitRight;
        public FsmBool EnableBehaviour;

        /// <summary>
        /// Both flags are sampled fresh on every update; if both buttons are held, left wins.
        /// </summary>
        private bool leftPressed;
        private bool rightPressed;
        private Transform cameraTransform;
        private IInputService _inputService;
        private IAWSCameraService _cameraService;

        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            cameraTransform = go.transform;
            // The starting local rotation becomes the rest pose that the camera returns to when no
            // button is held.
            initialRotation = cameraTransform.localEulerAngles;
            _cameraService.OnCameraPivotChanged += new CameraPivotChanged(UpdateCameraPivot);
        }

        public override void OnExit()
        {
            // Delegates compare by target and method, so this new instance removes the handler
            // added in OnEnter.
            _cameraService.OnCameraPivotChanged -= new CameraPivotChanged(UpdateCameraPivot);
        }

        void UpdateCameraPivot(ILogicCamera camera, Pivot pivot, PIVOT_TYPE type)
        {
            // Only driving pivot changes move the rest pose, and only to that pivot's
            // RotationOffset; other pivot types leave it alone.
            if (type == PIVOT_TYPE.DRIVING)
                initialRotation = pivot.GetPivotTypeInfo(PIVOT_TYPE.DRIVING).RotationOffset;
        }

        [Inject]
        private void Resolve(IInputService inputService, IAWSCameraService cameraService)
        {
            _inputService = inputService;
            _cameraService = cameraService;
        }

        public override void OnUpdate()
        {
            if (!EnableBehaviour.Value)
                return;

            leftPressed = _inputService.GetButton(UserInput.Buttons.RideCameraRotateLeft);
            rightPressed = _inputService.GetButton(UserInput.Buttons.RideCameraRotateRight);

            if (leftPressed)
            {
                // The yaw target is the negated left limit, so a limit of 30 aims at -30 degrees.
                // The Slerp factor is smoothness times frame time: 5 × 0.02 = 0.1 covers a tenth
                // of the remaining angle each frame, which eases out. A factor above 1 is clamped
                // by Slerp, so the camera snaps.
                cameraTransform.localRotation = Quaternion.Slerp(cameraTransform.localRotation,
                                                                 Quaternion.Euler(new Vector3(0, -RotationLimitLeft.Value, 0)),
                                                                 RotationSmoothness.Value * Time.deltaTime);
            }
            else
            if (rightPressed)
            {
                cameraTransform.localRotation = Quaternion.Slerp(cameraTransform.localRotation,
                                                                 Quaternion.Euler(new Vector3(0, RotationLimitRight.Value, 0)),
                                                                 RotationSmoothness.Value * Time.deltaTime);
            }
            else
            {
                // With no button held, the camera eases back to the rest rotation at the same
                // rate.
                cameraTransform.localRotation = Quaternion.Slerp(cameraTransform.localRotation,
                                                                 Quaternion.Euler(initialRotation),
                                                                 RotationSmoothness.Value * Time.deltaTime);
            }
        }
    }
}
