/*
 * Keeps a list of the unload zone containers whose triggers overlap this collider, and flags when
 * the collider overlaps a remote vehicle while network physics is active. It stays disabled until
 * the mining operations service is ready, then subscribes to physics changes and starts its Update
 * checks. After a vehicle respawn or a disable, the list is cleared and rebuilt from OnTriggerStay
 * calls.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(Collider))]
public class UnloadZoneChecker : MonoBehaviour
{


    [NonSerialized] public List<UnloadZoneContainer> _unloadZoneContainers = new List<UnloadZoneContainer>();

    [Inject]
    NetworkPhysicsManager networkPhysics;
    IMiningOperationsService miningOperations;


    [Inject]
    private VehicleDynamics.IVehicleService vehicleService;

    [NonSerialized] public RemoteUnloadZone remoteUnloadZone;
    [NonSerialized] public bool _isInRemoteZone;
    [NonSerialized] public bool _arePhysicsActivated;


    [Inject]
    private void Init(IMiningOperationsService miningOperations)
    {
        this.miningOperations = miningOperations;
        // Disabled so that Update does not query networkPhysics before OnServiceReady runs.
        this.enabled = false;
        miningOperations.OnServiceReady += OnServiceReady;
        vehicleService.OnCompletedSpawn += OnRespawn;

    }
    void OnServiceReady(IService service)
    {
        remoteUnloadZone = miningOperations.GetRemoteUnloadZone();
        networkPhysics.OnPhysicsChange += PhysicsChange;
        enabled = true;
    }
    void PhysicsChange(bool status)
    {
        _arePhysicsActivated = status;
    }

    private bool _isRespawn;
    private int _zoneCount;


    private UnloadZoneContainer uZC;
    private void OnTriggerEnter(Collider col)
    {
        uZC = col.GetComponent<UnloadZoneContainer>();
        if (ObjectUtil.IsNotNull(uZC))
            _unloadZoneContainers.Add(uZC);
    }

    private void OnTriggerStay(Collider col)
    {

        // After a respawn, stay calls re-add missing containers until a call finds the count
        // unchanged or meets a collider with no container. With zones A and B after a clear, A
        // gives 1, B gives 2, and the next A finds 2 again and ends the rebuild.
        if (_isRespawn)
        {
            uZC = col.GetComponent<UnloadZoneContainer>();
            if (ObjectUtil.IsNotNull(uZC))
            {
                if (!_unloadZoneContainers.Contains(uZC))
                    _unloadZoneContainers.Add(uZC);

                if (_unloadZoneContainers.Count == _zoneCount)
                    _isRespawn = false;

                _zoneCount = _unloadZoneContainers.Count;
            }
            else
                _isRespawn = false;
        }

    }


    private void OnTriggerExit(Collider col)
    {

        uZC = col.GetComponent<UnloadZoneContainer>();

        if (ObjectUtil.IsNotNull(uZC))
            _unloadZoneContainers.Remove(uZC);
    }

    private void Update()
    {
        if (!_isInRemoteZone && networkPhysics.IsGameObjectOverlapsRemoteVehicle(gameObject) && _arePhysicsActivated)
        {
            _isInRemoteZone = true;
        }

        // Turning physics off clears the flag even while the overlap continues.
        if ((_isInRemoteZone && !networkPhysics.IsGameObjectOverlapsRemoteVehicle(gameObject)) || !_arePhysicsActivated)
        {
            _isInRemoteZone = false;
        }
    }

    private void OnRespawn()
    {
        _unloadZoneContainers.Clear();
        _isRespawn = true;
    }

    private void OnDestroy()
    {
        networkPhysics.OnPhysicsChange -= PhysicsChange;
        _unloadZoneContainers.Clear();
    }

    private void OnDisable()
    {
        // Disabling reuses the respawn path, so the list is rebuilt when triggers report again.
        OnRespawn();
    }
}
