/*
 * Drives temporal antialiasing jitter from vehicle speed. Initialize must be called from outside;
 * until the vehicle service is ready, Update does nothing. Above maxVelocity km/h the spread is
 * pinned to maxJitter. Otherwise MathUtils.Scale maps the speed range onto the jitter range.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using VehicleDynamics;

public class AdaptativeJitter : MonoBehaviour
{
    public float minJitter = .2f;
    public float maxJitter = .9f;

    public float minVelocity = 0.0f;
    public float maxVelocity = 20.0f;

    IVehicleService vehicleService;
    IVehicle dynamics;
    PostProcessLayer layer;
    bool initialized = false;

    public void Initialize(IVehicleService vehicleService)
    {
        this.vehicleService = vehicleService;
        // When already ready, the handler is called with null, which also skips the unsubscribe
        // inside it.
        if (vehicleService.IsServiceReady)
            OnVehicleService(null);
        else vehicleService.OnServiceReady += OnVehicleService;
    }

    void OnVehicleService(TellaDor.Services.IService service)
    {
        if (service != null)
            vehicleService.OnServiceReady -= OnVehicleService;

        dynamics = vehicleService.MainVehicle.Dynamics;

        // The PostProcessLayer must be on this same object.
        layer = GetComponent<PostProcessLayer>();

        initialized = true;
    }

    void Update()
    {
        if(!initialized)
            return;

        // Speed is in km/h, so the default maxVelocity of 20 means 20 km/h.
        float velocity = dynamics.VehicleRigidbody.SpeedInKilometersPerHour();
        if (velocity > maxVelocity)
        {
            layer.temporalAntialiasing.jitterSpread = maxJitter;
        }
        else
            layer.temporalAntialiasing.jitterSpread = MathUtils.Scale(velocity, minVelocity, maxVelocity, minJitter, maxJitter);
    }
}
