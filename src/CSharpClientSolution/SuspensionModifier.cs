/*
 * Re-levels a vehicle's dynamic suspensions after its cargo load changes. Setup must run first. It
 * collects the VPDynamicSuspension components and makes each ignore engine state. It also adds a
 * Timing component to host coroutines and subscribes UpdateSuspension to the cargo's load events.
 * Each load change waits two seconds, calls AdjustNow on every suspension, waits two more seconds
 * and adjusts again.
 */
using MovementEffects;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using VehicleDynamics;
using VehiclePhysics;

[Serializable]
public class SuspensionModifier
{
    public bool enabled = true;

    VehicleBase vehicleBase;
    ICargo cargo;

    VPDynamicSuspension[] dynamicSuspensions;
    Timing timing;

    public void Setup( VehicleBase vehicle, ICargo cargoQuery)
    {
        Assert.IsNotNull(vehicle);
        Assert.IsNotNull(cargoQuery);

        vehicleBase = vehicle;
        dynamicSuspensions = vehicle.GetComponentsInChildren<VPDynamicSuspension>();

        // XNOR requires suspensions to exist exactly when the modifier is enabled. Enabled with
        // none found, or disabled with some found, fails the assertion.
        Assert.IsTrue( BooleanUtils.XNOR(dynamicSuspensions.Length != 0, enabled) );

        if (!enabled)
            return;

        foreach ( VPDynamicSuspension dynamicSuspension in dynamicSuspensions)
        {
            dynamicSuspension.ignoreEngineState = true;
        }

        timing = vehicleBase.gameObject.AddComponent<Timing>();

        SetLoad(cargoQuery);
    }

    void SetLoad(ICargo cargoQuery)
    {
        cargo = cargoQuery;
        cargo.OnLoadChanged += UpdateSuspension;
    }

    public void UpdateSuspension()
    {
        // Stops calls made before Setup or while disabled, when timing may not exist.
        if ( !IsReady() )
            return;

        // Suspension simulation needs time enough to fill with the load and adjust. 
        timing.StartCoroutine( Co_UpdateSuspensionWait() );
    }

    /// <summary>
    /// Every load change starts its own coroutine. Quick successive changes therefore run
    /// overlapping pairs of adjustments.
    /// </summary>
    IEnumerator<WaitForSeconds> Co_UpdateSuspensionWait()
    {
        yield return new WaitForSeconds(2f);

        foreach (VPDynamicSuspension dynamicSuspension in dynamicSuspensions)
        {
            dynamicSuspension.AdjustNow();
        }

        yield return new WaitForSeconds(2f);

        foreach (VPDynamicSuspension dynamicSuspension in dynamicSuspensions)
        {
            dynamicSuspension.AdjustNow();
        }
    }

    bool IsReady()
    {
        return enabled && vehicleBase != null && cargo != null;
    }
}
