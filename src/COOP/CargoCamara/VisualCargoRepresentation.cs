/*
 * Drives the cargo animation of one container on the main vehicle from the fill ratio of the
 * SandContainer on this object. Once the vehicle is ready, it finds the matching
 * SandCargoDescriptor, sets up the tween on its Animator with the name Cargo, and enables the
 * component. Update then plays the tween each frame and shows the cargo mesh only above a small
 * tween time.
 */
using System.Linq;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using Zenject;

public class VisualCargoRepresentation : MonoBehaviour
{

    public SandCargoDescriptor.VisualContainerType Container;
    public bool invertAnimation = false;

    [SerializeField]
    private AnimationTween animationTween;


    private IVehicleService vehicleService;

    private Animator cargoAnimator;

    private SandContainer sandContainer;

    private Renderer animationMesh;

    private bool initialized;

    [Inject]
    private void Initialize(IVehicleService vehicleService, IMiningOperationsService miningOperationsService)
    {
        this.vehicleService = vehicleService;
        this.vehicleService.SubscribeVehicleReady(OnVehicleServiceReady);            
    }

    private void OnVehicleServiceReady()
    {
        sandContainer = GetComponent<SandContainer>();

        // First throws if the vehicle has no descriptor with this container type.
        var sandCargoDescriptor = vehicleService.MainVehicle.GetComponentsInVehicle<SandCargoDescriptor>().First(item => item.ContainerType == Container);
        cargoAnimator = sandCargoDescriptor.SandAnimator;
        animationMesh = cargoAnimator.GetComponentInChildren<Renderer>();

        animationTween.Setup(cargoAnimator, "Cargo");
        cargoAnimator.enabled = true;
        initialized = true;
        enabled = true;
    }

    private void Update()
    {
        if (!initialized)
            return;

        var animTime = sandContainer.GetCargoRatio;

        // An inverted container shows full at a ratio of 0 and empty at 1.
        float animationTweenTime = invertAnimation ? 1 - animTime : animTime;

        animationTween.PlayAnimationTween(animationTweenTime);
        // The mesh is hidden at tween times of 0.05 or less.
        animationMesh.gameObject.SetActive(animationTween.TweenTime > 0.05f);
    }


    void OnEnable()
    {
        if (!initialized)
            return;

        animationMesh.gameObject.SetActive(true);
    }

    private void OnDisable()
    {
        if (!initialized)
            return;

        animationMesh.gameObject.SetActive(false);
    }

}
