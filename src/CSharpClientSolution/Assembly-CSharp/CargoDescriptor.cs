/*
 * Shows the cargo load by activating a number of optional child objects in proportion to the
 * cargo's fill level. Apply deactivates them all. Injection only registers for the vehicle-ready
 * callback. That callback finds the parent Vehicle, subscribes to load changes, instantiates
 * MaterialDescriptor children in simulation mode and draws the first state. Every load change
 * recomputes the active count, and OnDestroy unsubscribes.
 */
using UnityEngine;
using TellaDor.Graphics;
using VehicleDynamics;
using Zenject;

/// <summary>
/// Description for cargo behaviour. it return an amount of optional gameObjects
/// depending on the state of the cargo load, always keeping the first one.
/// </summary>
public class CargoDescriptor : OptionalGameObjectsDescriptor
{
    private ICargo cargo;

    public override void Apply()
    {
        this.DeactiveAll();
    }

    /// <summary>
    /// Inject
    /// </summary>
    [Inject]
    void Inject(IVehicleService vehicleService)
    {
        vehicleService.SubscribeVehicleReady(OnVehicleReady);
    }

    private void OnVehicleReady()
    {
        Vehicle vehicle = GetComponentInParent<Vehicle>();
        if (ObjectUtil.IsNull(vehicle))
        {
            // Without a parent Vehicle the component disables itself and never subscribes, so
            // cargo stays null.
            this.enabled = false;
            return;
        }

        cargo = vehicle.GetInteriorComponent<ICargo>();
        cargo.OnLoadChanged += OnLoadChanged;

        foreach (MaterialDescriptor item in base.gameObject.GetComponentsInChildren<MaterialDescriptor>(true))
        {
            CreatorTemplates.Instantiate(item.gameObject, TellaDor.SimulatorModes.Mode.Simulation);
        }

        UpdateGraphicalFeedback();
    }

    void OnLoadChanged()
    {
        UpdateGraphicalFeedback();
    }

    void  UpdateGraphicalFeedback()
    {  
          float normalizedLoad = cargo.FillLevel();
          // With 5 optional objects and a fill level of 0.3, (5-1)*0.3 = 1.2 rounds up to 2. An
          // empty load gives 0 and a full load gives Count-1.
          int activeValue = Mathf.CeilToInt( (optionalGameObjects.Count - 1) * normalizedLoad );
          ActiveOnly( activeValue );
    }

    void OnDestroy()
    {
        // cargo is null if the ready callback never ran or found no Vehicle.
        if (cargo != null)
            cargo.OnLoadChanged -= OnLoadChanged;
    }
}
