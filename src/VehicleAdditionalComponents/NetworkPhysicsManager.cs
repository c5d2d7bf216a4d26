// The project's NetworkPhysicsManager: in a shared (multiplayer) scene, tells cargo and unload zones whether the
// physics of shared objects are active (they are once the remote vehicle has arrived) and whether an object
// overlaps the remote vehicle's body.
using System;
using UnityEngine;
using VehicleDynamics;
using Zenject;

public class NetworkPhysicsManager : MonoBehaviour, IInitializable
{
    public event Action<bool> OnPhysicsChange;

    [Inject] private IVehicleService vehicleService;

    public bool ArePhysicsActivated { get; private set; }

    public void Initialize()
    {
        vehicleService.OnRemoteVehicle += OnRemoteVehicle;
        if (vehicleService.RemoteMotorVehicle != null) OnRemoteVehicle();
    }

    private void OnRemoteVehicle()
    {
        SetPhysics(true);
    }

    private void SetPhysics(bool active)
    {
        if (ArePhysicsActivated == active) return;
        ArePhysicsActivated = active;
        OnPhysicsChange?.Invoke(active);
    }

    public bool IsGameObjectOverlapsRemoteVehicle(GameObject go)
    {
        var remote = vehicleService != null ? vehicleService.RemoteMotorVehicle : null;
        if (remote == null || remote.GraphicVehicle == null || go == null) return false;

        Bounds remoteBounds;
        if (!TryGetBounds(remote.GraphicVehicle, out remoteBounds)) return false;
        Bounds bounds;
        if (!TryGetBounds(go, out bounds)) return remoteBounds.Contains(go.transform.position);
        return remoteBounds.Intersects(bounds);
    }

    private static bool TryGetBounds(GameObject go, out Bounds bounds)
    {
        bounds = new Bounds();
        bool found = false;
        foreach (var collider in go.GetComponentsInChildren<Collider>())
        {
            if (!found) { bounds = collider.bounds; found = true; }
            else bounds.Encapsulate(collider.bounds);
        }
        return found;
    }

    private void OnDestroy()
    {
        if (vehicleService != null) vehicleService.OnRemoteVehicle -= OnRemoteVehicle;
    }
}
