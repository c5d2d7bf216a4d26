/*
 * Steers one rearview camera, either from player input or, in VR, from a mirror reflection.
 * Injection stores the camera service and the VR flag. ConfigureVRCamera runs at once or when the
 * service reports ready, finds the mirror and the VR view camera, and sets _IsReady. Each Update
 * first aims this camera along the view ray reflected off the mirror, then, only while Activate is
 * in effect, adds input from SetInput to a clamped rotation. In VR that rotation turns the mirror,
 * so the next reflection follows it; otherwise it turns this camera directly.
 */
using UnityEngine;
using UnityEngine.Profiling;
using TellaDor.Log;
using TellaDor.Services;
using TellaDor.Services.VR;
using Zenject;

public partial class RearviewCameras : MonoBehaviour
{
    //Logger
    protected IExtendedLogger logger = LogManager.Instance.GetLogger();
    readonly string logTag = "RearviewCamera";

    //Config Values
    public float m_AllowedRotationAngle = 20.0f;
    /// <summary>
    /// Scales the input each second: with input 1 and the default 1.5, the angle moves 1.5 degrees
    /// per second.
    /// </summary>
    public float m_DegreesPerSecond = 1.5f;
    /// <summary>
    /// Both inversion flags are read in SetInput; RearviewDescriptor.Init overwrites them with its
    /// own values.
    /// </summary>
    public bool InvertHAxis = false;
    public bool InvertVAxis = false;

    [Header("VR Reflection")]
    public LayerMask LayersToCheck;
    /// <summary>
    /// Also set in the VR flag at injection, and it forces the reflection path to run and draws its
    /// rays in the scene view.
    /// </summary>
    public bool DebugMode;

    private bool m_IsCurrentRearview;
    private bool _IsReady = false;
    bool _isVREnabled;
    private IAWSCameraService _cameraService;
    private Transform _vrCamera;
    private Transform _mirror;
    /// <summary>
    /// A one-slot buffer: RaycastNonAlloc stores at most one hit and allocates nothing per frame.
    /// </summary>
    private RaycastHit[] _hits = new RaycastHit[1];

    /// <summary>
    /// The setter clamps only x and y to plus or minus m_AllowedRotationAngle; z passes through.
    /// With the default 20, (35, -5, 3) becomes (20, -5, 3) and is written to this transform's
    /// local angles.
    /// </summary>
    public Vector3 Rotation
    {
        get { return m_Rotation; }
        set
        {
            m_Rotation = value;
            m_Rotation.x = Mathf.Clamp(m_Rotation.x, -m_AllowedRotationAngle, m_AllowedRotationAngle);
            m_Rotation.y = Mathf.Clamp(m_Rotation.y, -m_AllowedRotationAngle, m_AllowedRotationAngle);
            transform.localEulerAngles = m_Rotation;
        }
    }

    [Inject]
    private void Construct(IAWSCameraService cameraService, IGlobalVRService globalVrService)
    {
        _cameraService = cameraService;
        // DebugMode counts as VR here, so the mirror-driven path is used in the editor too.
        _isVREnabled = globalVrService.IsVR() || DebugMode;
        // If the service is already ready, configure now; otherwise wait for its ready event.
        if (_cameraService.IsServiceReady) ConfigureVRCamera();
        else _cameraService.OnServiceReady += HandleOnServiceReady;
    }

    private void HandleOnServiceReady(IService service) { ConfigureVRCamera(); }

    void Awake()
    {
        // Seeds the stored rotation from the authored pose, so later adjustments start there
        // rather than at zero.
        m_Rotation = transform.localEulerAngles;
    }

    void Update()
    {
        // The reflection runs before the manual adjustment in the same frame.
        AdjustVRRotation();

        AdjustRearviewRotation();
    }

    void AdjustVRRotation()
    {
        // Returns unless VR is on and configuration is done; DebugMode skips both conditions.
        if ((!_isVREnabled || !_IsReady) && !DebugMode)
            return;

        Vector3 mirrorToCameraDirection = _mirror.position - _vrCamera.position;//Direction of the ray to cast

        Profiler.BeginSample("AdjustVRRotation", this);

        // The ray is limited to 2 units and to LayersToCheck; on a miss the camera keeps last
        // frame's rotation.
        if (Physics.RaycastNonAlloc(_vrCamera.position, mirrorToCameraDirection, _hits, 2f, LayersToCheck) > 0)
        {
            RaycastHit resultHit = _hits[0];
            // Mirrors the view ray about the surface normal. A ray along (0,0,1) hitting a normal
            // of (0,0,-1) reflects to (0,0,-1), so the camera looks back toward the viewer.
            Vector3 reflectVector = Vector3.Reflect(mirrorToCameraDirection, resultHit.normal);
            transform.rotation = Quaternion.LookRotation(reflectVector);

            if (DebugMode)
            {
                Debug.DrawRay(_vrCamera.position, mirrorToCameraDirection, Color.blue);
                Debug.DrawRay(resultHit.point, resultHit.normal * 5f, Color.red);
                Debug.DrawRay(resultHit.point, reflectVector, Color.yellow);
            }
        }

        // Closed outside the hit branch so the profiler sample ends on a miss too.
        Profiler.EndSample();
    }

    void AdjustRearviewRotation()
    {
        // Only the rearview that was activated reacts to input.
        if (!m_IsCurrentRearview || !_IsReady)
            return;

        Vector3 newRotation = m_Rotation;
        // Example: input x of 1, a frame of 0.02 s and a rate of 1.5 add 0.03 degrees to pitch.
        newRotation += m_Input * Time.deltaTime * m_DegreesPerSecond;           // add Deg/s adjustment
        newRotation.x = Mathf.Clamp(newRotation.x, -m_AllowedRotationAngle, m_AllowedRotationAngle);
        newRotation.y = Mathf.Clamp(newRotation.y, -m_AllowedRotationAngle, m_AllowedRotationAngle);

        m_Rotation = newRotation;

        // In VR the reflection sets this camera's orientation each frame, so the input turns the
        // mirror instead.
        if (_isVREnabled || DebugMode)
            _mirror.localEulerAngles = m_Rotation;
        else
            transform.localEulerAngles = m_Rotation;
    }

    public void SetInput(float horizontal, float vertical)
    {
        // Horizontal input drives yaw (y) and vertical input drives pitch (x).
        m_Input.y = InvertHAxis ? -horizontal : horizontal;
        m_Input.x = InvertVAxis ? -vertical : vertical;
    }

    void ConfigureVRCamera()
    {
        // Looks for a sibling named "PseudoMirror" under the same parent; Find yields null if none
        // exists.
        _mirror = transform.parent.Find("PseudoMirror");
        var cameras = _cameraService.MainCamera.GetComponentsInChildren<Camera>();
        bool getCamera = false;

        // Takes the first child camera whose name lacks "UI". If none qualifies, _vrCamera stays
        // unset but _IsReady is still raised below.
        for (int i = 0; i < cameras.Length && !getCamera; ++i)
        {
            Camera camera = cameras[i];
            if (!camera.name.Contains("UI"))
            {
                _vrCamera = camera.transform;
                getCamera = true;
            }
        }

        _IsReady = true;
    }

    public void Activate()
    {
        logger.Log(logTag, "Activating rearview[" + transform.parent.name + "]");
        // Activate and DeActivate only toggle this flag, which gates AdjustRearviewRotation.
        m_IsCurrentRearview = true;
    }

    public void DeActivate()
    {
        logger.Log(logTag, "DeActivating rearview[" + transform.parent.name + "]");
        m_IsCurrentRearview = false;
    }
}
