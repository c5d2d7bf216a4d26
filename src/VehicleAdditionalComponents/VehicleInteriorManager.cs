using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.SimulatorModes;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.AWSCamera;
using TellaDor.Services.VR;
using VehicleDynamics;
using UnityEngine;

public class VehicleInteriorManager : IVehicleInteriorManager, IInitializable, IDisposable
{
	/// <summary>
	/// Loading path of vehicle interior bundle.
	/// </summary>
	private static string InteriorBundleName = "common/interiorpresets";
	private List<VehicleInteriorPreset> presets = new List<VehicleInteriorPreset>();
	private List<Transform> vehicleInterior;
	private bool isInitialized;
	private bool arePresetsLoaded;

	/// <summary>
	/// Vehicle service.
	/// </summary>
	[Inject]
    private IVehicleService vehicleService;

    /// <summary>
    /// The camera service.
    /// </summary>
    [Inject]
    private IAWSCameraService cameraService;

    /// <summary>
    /// The global VR service.
    /// </summary>
    [Inject]
    private IGlobalVRService globalVrService;

    /// <summary>
    /// Vehicle interior bundle service.
    /// </summary>
    [Inject]
    private IBundleService bundleService;

    /// <summary>
    /// Simulator mode service.
    /// </summary>
    [Inject]
    private ISimulatorModes simMode;

    #region IINITIALIZABLE

    /// <summary>
    /// Initializes the instance.
    /// </summary>
    [Inject]
    public void Initialize()
    {
        // Initialize is both an [Inject] method and an IInitializable entry point, so it can run
        // twice; the flag keeps the service subscriptions from being made twice.
        if (isInitialized)
            return;
        isInitialized = true;

        if (bundleService.IsServiceReady)
            OnBundleReady(null);
        else
            bundleService.OnServiceReady += OnBundleReady;

        if (vehicleService.IsServiceReady)
            OnVehicleIsReady(null);
        else
            vehicleService.OnServiceReady += OnVehicleIsReady;
    }

    /// <summary>
    /// Called when the bundle service is ready, loads the interior presets.
    /// </summary>
    /// <param name="service">The service which is triggering this method.</param>
    private void OnBundleReady(IService service)
    {
        // A null service means this was called directly because the service was already ready, so
        // there is no subscription to remove.
        if (ObjectUtil.IsNotNull(service))
            bundleService.OnServiceReady -= OnBundleReady;

        bundleService.LoadAllAssetsFromBundle(InteriorBundleName, OnBundleLoaded);
    }

    /// <summary>
    /// Called when vehicle is ready, extracts its interior components.
    /// </summary>
    /// <param name="service">The service which is triggering this method.</param>
    private void OnVehicleIsReady(IService service)
    {
        if (ObjectUtil.IsNotNull(service))
            vehicleService.OnServiceReady -= OnVehicleIsReady;

        // Only the descriptor's rearviews transforms are managed as the interior.
        vehicleInterior = vehicleService.MainVehicle.GetComponentInVehicle<InteriorDescriptor>().rearviews;

        TryToFinishInitialization();
    }

    /// <summary>
    /// Loads the presets from bundle.
    /// </summary>
    /// <param name="objects">The objects.</param>
    private void OnBundleLoaded(UnityEngine.Object[] objects)
    {
        LoadPresets(objects);
        arePresetsLoaded = true;
        TryToFinishInitialization();
    }

    /// <summary>
    /// Checks if it is ready and if true subscribes to camera changed event and set current interior.
    /// </summary>
    private void TryToFinishInitialization()
    {
        // Runs after each of the two async steps; only the call that arrives second finds both the
        // interior list and the presets, so setup happens once.
        if (IsReady())
        {
            // Apply the driving layout before subscribing, so the first pivot change overrides an
            // already valid state.
            SetInterior(TCameraState.DRIVING);
            cameraService.OnCameraPivotChanged += HandleOnCameraPivotChanged;
        }
    }

    /// <summary>
    /// Method called when main vehicle camera pivot changed.
    /// </summary>
    /// <param name="camera">The camera.</param>
    /// <param name="pivot">The pivot.</param>
    /// <param name="type">The type.</param>
    private void HandleOnCameraPivotChanged(ILogicCamera camera, Pivot pivot, PIVOT_TYPE type)
    {
        TCameraState cameraState = type.Convert();
        SetInterior(cameraState);
    }

    #endregion IINITIALIZABLE

    #region IDISPOSABLE

    /// <summary>
    /// Disposes the instance.
    /// </summary>
    public void Dispose()
    {
        cameraService.OnCameraPivotChanged -= HandleOnCameraPivotChanged;
        presets.Clear();
        presets = null;
    }

    #endregion IDISPOSABLE

    #region PRIVATE

    /// <summary>
    /// Loads the presets from bundle.
    /// </summary>
    /// <param name="objects">The objects.</param>
    private void LoadPresets(UnityEngine.Object[] objects)
    {
        foreach (var obj in objects)
        {
            presets.Add(obj as VehicleInteriorPreset);
        }
    }

    /// <summary>
    /// Sets the interior based on the current camera state.
    /// </summary>
    /// <param name="cameraState">State of the camera.</param>
    private void SetInterior(TCameraState cameraState)
    {
        // In VR the interior transforms are never touched.
        if (globalVrService.IsVR())
            return;

        TCameraState camState = cameraState;
        // For the vehicle with Id 10 in instructor mode, the EXTERNAL preset is used whatever the
        // camera reports.
        if (vehicleService.MainVehicle.Id == 10 && simMode.IsInstructorMode())
            camState = TCameraState.EXTERNAL;

        var preset = presets.FirstOrDefault(p => p.cameraState == camState && p.id == vehicleService.MainVehicle.Id);
        // With no preset for this vehicle and camera state, the transforms keep their current
        // values.
        if (ObjectUtil.IsNull(preset))
            return;

        foreach (var interiorData in preset.itemsStatus)
        {
			// Names are compared case-insensitively; preset items with no matching transform are
			// skipped.
			var item = vehicleInterior.FirstOrDefault(t => t.name.ToLowerInvariant() == interiorData.ToPrefabName().ToLowerInvariant());
			if (ObjectUtil.IsNotNull(item))
			{
				item.localPosition = interiorData.localPosition;
				item.localEulerAngles = interiorData.localRotation;
				item.localScale = interiorData.localScale;
			}
		}
	}

	/// <summary>
	/// Determines whether instance is ready or not.
	/// </summary>
	private bool IsReady()
	{
		return (ObjectUtil.IsNotNull(vehicleInterior) && arePresetsLoaded);
	}

	#endregion PRIVATE
}
