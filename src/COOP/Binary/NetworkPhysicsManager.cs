// The project's NetworkPhysicsManager: in a cooperative session, whether the physics between this simulator's
// objects and the vehicle driven on the other simulator are active (from the moment that remote vehicle arrives),
// and whether an object's colliders overlap the remote vehicle's colliders.
using System;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using Zenject;

public class NetworkPhysicsManager : MonoBehaviour, IInitializable
{
    [Inject]
    private IVehicleService vehicleService = null;

    public event Action<bool> OnPhysicsChange;

    public bool ArePhysicsActivated { get; private set; }

    public void Initialize()
    {
        vehicleService.OnRemoteVehicle += OnRemoteVehicle;
        if (vehicleService.RemoteMotorVehicle != null)
            OnRemoteVehicle();
    }

    private void OnRemoteVehicle()
    {
        SetPhysicsActivated(true);
    }

    private void SetPhysicsActivated(bool activated)
    {
        if (ArePhysicsActivated == activated) return;
        ArePhysicsActivated = activated;
        if (OnPhysicsChange != null) OnPhysicsChange(activated);
    }

    /// <summary>True when any collider of the object overlaps a collider of the remote vehicle (bounding boxes).</summary>
    public bool IsGameObjectOverlapsRemoteVehicle(GameObject go)
    {
        IRemoteVehicleHelper remote = vehicleService.RemoteMotorVehicle;
        if (go == null || remote == null || remote.Transform == null) return false;

        Collider[] remoteColliders = remote.Transform.GetComponentsInChildren<Collider>();
        foreach (Collider own in go.GetComponentsInChildren<Collider>())
        {
            if (!own.enabled) continue;
            foreach (Collider other in remoteColliders)
                if (other.enabled && own.bounds.Intersects(other.bounds))
                    return true;
        }
        return false;
    }

    private void OnDestroy()
    {
        if (vehicleService != null)
            vehicleService.OnRemoteVehicle -= OnRemoteVehicle;
    }
}
