/*
 * Replaces the excavator's boom, stick and bucket rates while the sand manipulator reports sand
 * contact with pushed meshes. Zenject injects the vehicle service; the component stays disabled
 * until the vehicle is ready, then caches the control's original rates. Each frame restores those
 * rates, then applies this component's rates to joints with negative input.
 */
using UnityEngine;
using VehiclePhysics.Specialized;
using VehicleDynamics;
using Zenject;

/// <summary>
/// Horrible, dirty and buggy solution
/// </summary>

public class ExcavatorSandInteractor : MonoBehaviour {
    IVehicleService _vehicleService;
    ExcavatorControl _control;

    // Fix for no friction
    public SandManipulator _sandManipulator;
    public float swingRate = 0.01f;

    // Fix for premature vibration
    public float boomRate = 0.01f;
    public float stickRate = 0.01f;
    public float bucketRate = 0.01f;
    float _oldSwingRate, _oldBoomRate, _oldStickRate, _oldBucketRate;

    [Inject]
    void Init(IVehicleService vehicleService) {
        // Disabled so Update cannot run before _control is assigned.
        enabled = false;
        _vehicleService = vehicleService;
        _vehicleService.SubscribeVehicleReady(OnVehicleReady);
    }

	void OnVehicleReady()
	{
        _control = _vehicleService.MainVehicle.GetComponentInVehicle<ExcavatorControl>();
        _oldBoomRate = _control.boomRate;
        _oldBucketRate = _control.bucketRate;
        _oldStickRate = _control.stickRate;
        _oldSwingRate = _control.swingRate;
        enabled = true;
    }

    void Update() {
        // Restoring first returns the rates to normal once sand contact ends or input stops being
        // negative.
        _control.boomRate = _oldBoomRate;
        _control.bucketRate = _oldBucketRate;
        _control.stickRate = _oldStickRate;

        if (_sandManipulator.IsInSand && _sandManipulator.hasPushedMeshes)
        {
            if (_control.boomInput < -0)
                _control.boomRate = boomRate;
            if (_control.bucketInput < -0)
                _control.bucketRate = bucketRate;
            if (_control.stickInput < -0)
                _control.stickRate = stickRate;
        }
    }
}
