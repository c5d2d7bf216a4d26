/*
 * Mirrors the vehicle's door state onto Animator bools. Injection caches the parameter hashes and
 * waits for vehicle readiness. The ready callback then finds the parent Vehicle and subscribes to
 * door toggles and spawn events. A toggle sets the open flag on the matching descriptor. Spawn
 * start sets Reset on every animator, and spawn completion closes any open doors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehicleDynamics;
using Zenject;

public class DoorsHandler : BaseVehicleDescriptor
{
    [Serializable]
    public class DoorDescriptor
    {
        public Animator animator;

        public void SetParam(int hash, bool isActive)
        {
            animator.SetBool(hash, isActive);
        }
    }

    private IDoorCollection doors;

    private int isOpenHash;
    private int isOpenFrontHash;
    private int resetHash;

    [SerializeField]
    private bool singleAnimator = false;

    public List<DoorDescriptor> doorsDescritors;

    IVehicleService _vehicleService;

    [Inject]
    void Init( IVehicleService vehicleService)
    {
        isOpenHash = Animator.StringToHash("IsOpen");
        // The field holds the hash of the IsOpenBack parameter.
        isOpenFrontHash = Animator.StringToHash("IsOpenBack");
        resetHash = Animator.StringToHash("Reset");

        _vehicleService = vehicleService;
        _vehicleService.SubscribeVehicleReady( OnVehicleReady );
    }

    private void OnVehicleReady()
    {
        Vehicle vehicle = GetComponentInParent<Vehicle>();
        if (ObjectUtil.IsNull(vehicle))
        {
            // Without a parent Vehicle, no subscriptions are made and doors stays null.
            this.enabled = false;
            return;
        }

        _vehicleService.OnCompletedSpawn += OnCompletedVehicleSpawned;
        _vehicleService.OnStartSpawn += GoToIdleAnimation;

        doors = vehicle.GetInteriorComponent<IDoorCollection>();
        doors.OnDoorToggled += OnToggled;
    }

    /// <summary>
    /// Toggle Door
    /// </summary>
    /// <param name="index"></param>
    /// <param name="door"></param>
    private void OnToggled(int index, Door door)
    {
        // Indexes beyond the list are ignored. Example: with singleAnimator and a single
        // descriptor, index 1 returns here, so IsOpenBack is only set when the list has at least
        // two entries.
        if (index >= doorsDescritors.Count) return;

        if (singleAnimator)
        {
            // With one shared animator, door 0 drives IsOpen and every other door drives
            // IsOpenBack on the first descriptor.
            if (index == 0)
            {
                doorsDescritors[0].SetParam(isOpenHash, door.IsOpen);
            }
            else
                doorsDescritors[0].SetParam(isOpenFrontHash, door.IsOpen);
        }
        else
        {
            doorsDescritors[index].SetParam(isOpenHash, door.IsOpen);
        }
    }

    /// <summary>
    /// Remove instance references
    /// </summary>
    void OnDestroy()
    {
        // doors is only set once the spawn subscriptions exist, so this check pairs each removal
        // with its addition.
        if (doors != null)
        {
            doors.OnDoorToggled -= OnToggled;
            _vehicleService.OnCompletedSpawn -= OnCompletedVehicleSpawned;
            _vehicleService.OnStartSpawn -= GoToIdleAnimation;
        }
    }

    public override bool ValidateDescriptor()
    {
        // An empty or null list fails validation before the base checks run.
        if (doorsDescritors == null || doorsDescritors.Count == 0)
        {
            ValidateMsg = "Doors Descriptor empty or null";
            return false;
        }
        else      
          return  base.ValidateDescriptor();
    }

    private void OnCompletedVehicleSpawned()
    {
        if (ObjectUtil.IsNull(doors))
            return;

         // Any open door closes every door when a spawn completes.
         if (doors.IsMainDoorOpen() || doors.IsSecondaryDoorsOpen() )
         {
             doors.CloseAll();
         }
    }

    void GoToIdleAnimation()
    {
        for (int i = 0; i < doorsDescritors.Count; i++)
        {
            // Reset is only ever set true here, never cleared.
            doorsDescritors[i].SetParam(resetHash, true);
        }
    }

}
