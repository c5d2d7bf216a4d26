/*
 * Drives a top-down camera as a PlayMaker state action. OnEnter points the owner straight down,
 * seeds a target position from its current position and subscribes to three signals, and OnExit
 * unsubscribes them. Each OnUpdate moves the target with pan input, eases its height toward the
 * last slider value, then lerps the transform toward the target. The 3D-mode signal fires
 * To3DStateEvent, and Awake and the injected Construct have to run before OnEnter uses the
 * transform and signals.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using TrainingManager.Signals;
using UnityEngine;
using Zenject;

[ActionCategory("JALTALOR Camera")]
public partial class Fly2DCameraAction : FsmStateAction
{
    public FsmFloat ShiftAdd;
    public FsmFloat CamSens;
    public FsmFloat DampingHorizontal;
    public FsmFloat DampingVertical;
    public FsmFloat MoveSpeed;
    public FsmFloat MoveDamping;
    public FsmEvent To3DStateEvent;

    private Transform _cachedTransform;

    private IInputService _inputService;
    private Camera3DModeSignal _camera3DModeSignal;
    private CameraSliderZoom _cameraSliderZoom;
    private CameraEnableMovement _cameraEnableMovement;

    /// <summary>
    /// Target height for the camera, 0 until the first slider signal arrives.
    /// </summary>
    private float _valueFromSlider;
    private bool _enableMovement;


    #region Init

    public Fly2DCameraAction()
    {
        ShiftAdd = 4f;
        CamSens = 0.25f;
        DampingHorizontal = 4f;
        DampingVertical = 4f;
        MoveSpeed = 50f;
        MoveDamping = 5f;
        _mPos = new Vector3(0, 0, 0);
        _enableMovement = true;
    }

    public override void Awake()
    {
        _cachedTransform = Owner.transform;
    }

    [Inject]
    private void Construct(IInputService inputService, Camera3DModeSignal camera3DModeSignal, 
                           CameraSliderZoom cameraSliderZoom, CameraEnableMovement cameraEnableMovement)
    {
        _inputService = inputService;
        _camera3DModeSignal = camera3DModeSignal;
        _cameraSliderZoom = cameraSliderZoom;
        _cameraEnableMovement = cameraEnableMovement;
    }

    public override void OnUpdate()
    {
        Update();
    }
    
    public override void OnEnter()
    {
        _mPos = _cachedTransform.transform.position;
        // Pitching 90° about X makes transform.up point along world +Z and right along +X, so
        // Update pans over the ground plane.
        _cachedTransform.transform.rotation = Quaternion.Euler(90, 0, 0);
        _camera3DModeSignal.Listen(HandleOnCameraOrthoModePressed);
        _cameraSliderZoom.Listen(HandleOnCameraSliderZoom);
        _cameraEnableMovement.Listen(HandleOnCameraEnableMovement);
    }
    
    public override void OnExit()
    {
        _camera3DModeSignal.Unlisten(HandleOnCameraOrthoModePressed);
        _cameraSliderZoom.Unlisten(HandleOnCameraSliderZoom);
        _cameraEnableMovement.Unlisten(HandleOnCameraEnableMovement);
    }

    private void HandleOnCameraOrthoModePressed()
    {
        Fsm.Event(To3DStateEvent);
    }

    private void HandleOnCameraSliderZoom(float value)
    {
        _valueFromSlider = value;
    }
    
    private void HandleOnCameraEnableMovement(bool value)
    {
        _enableMovement = value;
    }

    #endregion

    private void Update()
    {
        // Before injection nothing happens, not even the smoothing at the end.
        if (_inputService == null)
            return;

        if (MoveSpeed.Value > 0)
        {
            float pressInput;
            // Per-frame step: with MoveSpeed 50 at 60 fps it is about 0.83, and with ShiftAdd 4
            // about 3.33 while fast move is held.
            float moveForward = MoveSpeed.Value * Time.deltaTime;
            if (_inputService.GetButton(TellaDor.Services.Options.ExerciseInput.ActionPreset.INPUT_FAST_MOVE))
                moveForward *= ShiftAdd.Value;

            float mRotV = 0;
            float mRotH = 0;

            // With look held, mouse deltas scaled by CamSens pan the view, the vertical one
            // negated; otherwise the horizontal and vertical axes pan directly. With movement
            // disabled both stay 0, but the height easing and smoothing still run.
            if (_inputService.GetButton(TellaDor.Services.Options.ExerciseInput.ActionPreset.INPUT_LOOK) && _enableMovement)
            {
                mRotV = -_inputService.GetAxis(TellaDor.Services.Options.ExerciseInput.ActionPreset.INPUT_MOUSE_Y) * CamSens.Value;
                mRotH = _inputService.GetAxis(TellaDor.Services.Options.ExerciseInput.ActionPreset.INPUT_MOUSE_X) * CamSens.Value;
            }
            else if (_enableMovement)
            {
                mRotH = _inputService.GetAxis(TellaDor.Services.Options.ExerciseInput.ActionPreset.INPUT_HORIZONTAL);
                mRotV = _inputService.GetAxis(TellaDor.Services.Options.ExerciseInput.ActionPreset.INPUT_VERTICAL);
            }

            pressInput = mRotH * moveForward;

            _mPos += (pressInput * _cachedTransform.right);
            // Mathf.Lerp clamps t to 0..1, so a 0.83 step moves the height 83% of the way to the
            // slider value, and a 3.33 fast step snaps it there.
            _mPos = new Vector3(_mPos.x, Mathf.Lerp(_mPos.y, _valueFromSlider, moveForward), _mPos.z);
            
            float pressVerInput = mRotV * moveForward;

            // With the pitch set in OnEnter, up is the ground-plane forward direction, so vertical
            // input moves along world Z.
            var forward = new Vector3(_cachedTransform.up.x, _cachedTransform.up.y, _cachedTransform.up.z);
            _mPos += (pressVerInput * forward.normalized);
        }

        // Smoothing factor MoveDamping × deltaTime, for example 5/60 ≈ 0.083, closes about 8% of
        // the remaining gap each frame at 60 fps.
        _cachedTransform.localPosition = Vector3.Lerp(_cachedTransform.localPosition, _mPos, MoveDamping.Value*Time.deltaTime);
    }
}
