/*
 * Binds one rearview to its camera, the vehicle's render texture and the mesh that shows it, then
 * registers it with the rearview service. The injected AddRearview runs Init at once during a
 * replay, or otherwise when the vehicle is ready. Init finds the vehicle texture with the same
 * name as the serialized one, reparents and configures the camera, and registers the rearview. It
 * then optionally instantiates a canvas, and finally sets IsReady and raises OnReady. OnDestroy
 * detaches the texture from the camera and releases it.
 */
using System;
using System.Linq;
using UnityEngine;
using TellaDor.Log;
using TellaDor.Services;
using TellaDor.Services.Replay;
using TellaDor.HUD;
using VehicleDynamics;
using Zenject;

public class RearviewDescriptor : MonoBehaviour
{
    [SerializeField]
    private string descriptionKey = string.Empty;
    public string DescriptionKey
    {
        get { return descriptionKey; }
    }

    /// <summary>
    /// Matched against ConfigurationId by RearviewToFrameRateSubscriber to pick frame rate bounds.
    /// </summary>
    [SerializeField]
    private string idConfig = string.Empty;

    public string IdConfig
    {
        get { return idConfig; }
    }

    [SerializeField]
    private int idOrder;
    public int IdOrder
    {
        get { return idOrder; }
    }

    protected IExtendedLogger logger = LogManager.Instance.GetLogger();

    public bool InvertHAxis = false;
    public bool InvertVAxis = false;
    public bool IsCullingRearview = false;

    [Inject]
    private IRearviewService _rearviewService;

    [Inject]
    private IVehicleService vehicleService;

    /// <summary>
    /// Optional binding: null outside replays, which selects the live-vehicle path in AddRearview
    /// and GetTextureFromVehicle.
    /// </summary>
    [InjectOptional]
    private ISceneReplayService replayService;

    #region Objects & Components references
    [Inject]
    private RearviewCameras rearviewCamera;
    public RearviewCameras RearviewCamera
    {
        get { return rearviewCamera; }
    }

    [Inject]
    private DiContainer container;
    private GameObject goCanvas;

    [SerializeField]
    private bool hasCanvas;
    [SerializeField]
    private GameObject canvasPrefab;
    [SerializeField]
    private bool isRightRearview;

    /// <summary>
    /// The serialized texture acts as a name key; GetTextureFromVehicle swaps it for the vehicle's
    /// texture of the same name.
    /// </summary>
    public RenderTexture targetRenderTexture;

    /// <summary>
    /// Set to the skinned mesh whose material name contains the texture's name.
    /// </summary>
    public Renderer rearviewRenderer;

    #endregion //Objects & Components references

    /// <summary>
    /// Raised once at the end of Init; late listeners must check IsReady, as
    /// RearviewToFrameRateSubscriber does.
    /// </summary>
    public event Action OnReady;
    public bool IsReady { get; set; } = false;

    [Inject]
    void AddRearview()
    {
        if (replayService.IsNull())
            vehicleService.SubscribeVehicleReady(Init);
        else
            Init();
    }

    private void Init()
    {
        GetTextureFromVehicle();

        // The camera is reparented here with a zero local position and identity rotation.
        AddChild(rearviewCamera.transform);

        rearviewCamera.InvertHAxis = InvertHAxis;
        rearviewCamera.InvertVAxis = InvertVAxis;

        SetRenderTexture();
        // Registration happens before the canvas is built and before IsReady is raised.
        _rearviewService.AddRearview(this);

        if (hasCanvas && canvasPrefab.IsNotNull())
            AddCanvas();

        IsReady = true;
        if (OnReady.IsNotNull())
            OnReady();
    }

    private void GetTextureFromVehicle()
    {
        VehicleRearviewsDescriptor vehicleRearviewsDescriptor = replayService.IsNull() ?
            vehicleService.MainVehicle.GetComponentInVehicle<VehicleRearviewsDescriptor>() :
            replayService.FindReplayObjectOfType<VehicleRearviewsDescriptor>();

        // Find an extract the render texture from the RV in the vehicle
        foreach (RenderTexture tex in vehicleRearviewsDescriptor.rearviews)
        {
            // Null entries and name mismatches are skipped. If nothing matches, the serialized
            // texture is kept.
            if (tex == null || targetRenderTexture == null || tex.name != targetRenderTexture.name)
            {
            }
            else {
                targetRenderTexture = tex;
                break;
            }
        }

        // The break ends only the material loop, so if several renderers match, the last one
        // scanned wins.
        foreach (SkinnedMeshRenderer mr in vehicleRearviewsDescriptor.rearviewsRenderers)
        {
            foreach (Material mterial in mr.sharedMaterials)
            {
                if (mterial.IsNull())
                {
                    // A null material is logged with its renderer's name and the scan continues.
                    Debug.LogError("Hay materiales nulos en " + mr.name);
                }
                else if (mterial.name.Contains(targetRenderTexture.name))
                {
                    rearviewRenderer = mr;
                    break;
                }
            }
        }
    }

    private void AddCanvas()
    {
        // Instantiated through the container so the prefab's components get injected.
        goCanvas = container.InstantiatePrefab(canvasPrefab);
        goCanvas.transform.parent = rearviewCamera.transform;

        Canvas canvas = goCanvas.GetComponent<Canvas>();
        // Renders the canvas through the rearview camera at 0.2 units, so it appears in that
        // camera's texture.
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = rearviewCamera.GetComponent<Camera>();
        canvas.planeDistance = 0.2f;

        // For a left rearview, the first child is turned 180 degrees about Y.
        if (!isRightRearview)
            goCanvas.transform.GetChild(0).localEulerAngles = new Vector3(0f, 180f, 0f);

        goCanvas.transform.GetChild(0).GetComponent<IG_RearviewPanelHandler>().isRightRearview = isRightRearview;

    }

    public void AddChild(Transform t)
    {
        // Resets the local pose so the child sits exactly on this object.
        t.parent = transform;

        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
    }

    private void SetRenderTexture()
    {
        rearviewCamera.gameObject.GetComponent<Camera>().targetTexture = targetRenderTexture;
    }

    void OnDestroy()
    {
        // Detached from the camera before Release so the camera stops rendering into it.
        rearviewCamera.gameObject.GetComponent<Camera>().targetTexture = null;

        if (targetRenderTexture != null)
            targetRenderTexture.Release();
        targetRenderTexture = null;
    }
}
