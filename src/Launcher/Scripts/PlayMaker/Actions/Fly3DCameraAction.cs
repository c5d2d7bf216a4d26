/*
 * Drives a free-fly perspective camera as a PlayMaker state action. OnEnter zeroes the accumulated
 * yaw and pitch, seeds the target position from the current one, tilts the owner 45° about X and
 * subscribes to the 2D-mode signal, which fires To2DStateEvent. OnExit unsubscribes. Each OnUpdate
 * accumulates mouse look into clamped yaw and pitch, eases the rotation toward them, moves the
 * target position with keys only while look is held, and lerps the transform toward it.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.Services.AWSCamera;
using TrainingManager.Signals;
using UnityEngine;
using Zenject;

[ActionCategory("JALTALOR Camera")]
public partial class Fly3DCameraAction : FsmStateAction
{
    public FsmFloat ShiftAdd;
    public FsmFloat CamSens;
    public FsmFloat MinVerticalAngle;
    public FsmFloat MaxVerticalAngle;
    public FsmFloat MinHorizontalAngle;
    public FsmFloat MaxHorizontalAngle;
    public FsmFloat DampingHorizontal;
    public FsmFloat DampingVertical;
    public FsmFloat MoveSpeed;
    public FsmFloat MoveDamping;
    public FsmEvent To2DStateEvent;

    private Transform _cachedTransform;

    private Camera2DModeSignal _camera2DModeSignal;
    
    private IInputService _inputService;

    /// <summary>
    /// Accumulated yaw and pitch targets in degrees, passed through ClampAngle with the Min/Max
    /// angle fields every frame.
    /// </summary>
    private float _mRotH;
    private float _mRotV;

    #region Init

    public Fly3DCameraAction()
    {
        ShiftAdd = 4f;
        CamSens = 0.25f;
        MinVerticalAngle = -80f;
        MaxVerticalAngle = 80f;
        MinHorizontalAngle = -180f;
        MaxHorizontalAngle = 180f;
        DampingHorizontal = 4f;
        DampingVertical = 4f;
        MoveSpeed = 50f;
        MoveDamping = 5f;
        _mPos = new Vector3(0, 0, 0);
    }

    public override void Awake()
    {
        _cachedTransform = Owner.transform;
    }

    [Inject]
    private void Construct(IInputService inputService, Camera2DModeSignal camera2DModeSignal)
    {
        _inputService = inputService;
        _camera2DModeSignal = camera2DModeSignal;
    }

    public override void OnUpdate()
    {
        Update();
    }

    public override void OnEnter()
    {
        _mRotV = 0;
        _mRotH = 0;
        _mPos = _cachedTransform.transform.position;
        _cachedTransform.transform.rotation = Quaternion.Euler(45, 0, 0);
        _camera2DModeSignal.Listen(HandleOnCameraOrthoModePressed);
    }
    
    public override void OnExit()
    {
        _camera2DModeSignal.Unlisten(HandleOnCameraOrthoModePressed);
    }
    
    private void HandleOnCameraOrthoModePressed()
    {
        Fsm.Event(To2DStateEvent);
    }
    #endregion

    private void Update()
    {
        // Before injection neither rotation nor position is updated.
        if (_inputService == null)
            return;
        
        float rotv = 0;
        float roth = 0;

        if (_inputService.GetButton(TellaDor.Services.Options.ExerciseInput.ActionPreset.INPUT_LOOK))
        {
            rotv = _inputService.GetAxis(TellaDor.Services.Options.ExerciseInput.ActionPreset.INPUT_MOUSE_Y);
            roth = _inputService.GetAxis(TellaDor.Services.Options.ExerciseInput.ActionPreset.INPUT_MOUSE_X);
        }
        // Deltas add up, so the target is the sum of all look input since entry times CamSens; for
        // example, 10 units of mouse X at 0.25 adds 2.5° of yaw.
        _mRotH += roth * CamSens.Value;
        _mRotV += rotv * CamSens.Value;
        _mRotH = BaseCameraBehaviourAction.ClampAngle(_mRotH, MinHorizontalAngle.Value, MaxHorizontalAngle.Value);
        _mRotV = BaseCameraBehaviourAction.ClampAngle(_mRotV, MinVerticalAngle.Value, MaxVerticalAngle.Value);
        
        // LerpAngle takes the shorter way round 360°, so a current x of 350 eases toward a target
        // of -20 by turning 10° rather than 350°. With damping 4 at 60 fps, each frame covers
        // about 6.7% of the gap.
        var rotH = Mathf.LerpAngle(_cachedTransform.localEulerAngles.y, _mRotH, DampingHorizontal.Value * Time.deltaTime);
        var rotV = Mathf.LerpAngle(_cachedTransform.localEulerAngles.x, _mRotV, DampingVertical.Value * Time.deltaTime);
        
        // Roll is carried over unchanged from the current rotation.
        _cachedTransform.localRotation = Quaternion.Euler(rotV, rotH, _cachedTransform.localEulerAngles.z);

        if (MoveSpeed.Value > 0)
        {
            float moveRight;
            // Step per frame: 50 × 1/60 ≈ 0.83 units, multiplied by ShiftAdd while fast move is
            // held.
            float moveForward = MoveSpeed.Value * Time.deltaTime;
            if (_inputService.GetButton(TellaDor.Services.Options.ExerciseInput.ActionPreset.INPUT_FAST_MOVE))
                moveForward *= ShiftAdd.Value;

            // Key movement applies only while look is held. Horizontal strafes along right, and
            // vertical moves along forward, which includes the pitch, so the camera climbs or
            // dives.
            if (_inputService.GetButton(TellaDor.Services.Options.ExerciseInput.ActionPreset.INPUT_LOOK))
            {
                moveRight = _inputService.GetAxis(TellaDor.Services.Options.ExerciseInput.ActionPreset.INPUT_HORIZONTAL) * moveForward;
                _mPos += (moveRight * _cachedTransform.right);
            }

            var forward = new Vector3(_cachedTransform.forward.x, _cachedTransform.forward.y, _cachedTransform.forward.z);
            if (_inputService.GetButton(TellaDor.Services.Options.ExerciseInput.ActionPreset.INPUT_LOOK))
            {
                var moveUp = _inputService.GetAxis(TellaDor.Services.Options.ExerciseInput.ActionPreset.INPUT_VERTICAL) * moveForward;
                _mPos += (moveUp * forward.normalized);
            }
        }

        // Same damped follow as rotation: 5/60 ≈ 8% of the gap to the target per frame at 60 fps.
        _cachedTransform.localPosition = Vector3.Lerp(_cachedTransform.localPosition, _mPos, MoveDamping.Value * Time.deltaTime);
    }
    
}
