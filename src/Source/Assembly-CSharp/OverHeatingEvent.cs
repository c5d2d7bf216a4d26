/*
 * Shows overheating smoke on a vehicle. Init must be called first with the smoke descriptor, the
 * vehicle transform and the creation service. The first FireSmokeEvent asks the service to create
 * the smoke prefab over the network. Its callback parents the instance to the vehicle at the
 * descriptor's offset and starts the particle system. Later calls restart the particles already
 * spawned. StopSmokeEvent stops them and turns emission off.
 */
using UnityEngine;

public class OverHeatingEvent {
    private OverHeatSmokeDescriptor descriptor;
    private GameObject smokeParticlesGO;
    private ParticleSystem smokeParticles;
    private Transform vehicleT;
    TellaDor.Services.IGameObjectCreationService _gameObjectCreationService;



    public OverHeatingEvent() {
        //Metodo Publico Vacio

    }

    /// <summary>
    /// Guia el inicio del smoke en caso de override en los descriptores de los smoke de VehicleOverHeatingDescriptor
    /// </summary>
    /// <param name="d"></param>
    /// <param name="vehicleTransform"></param>

    public void Init(OverHeatSmokeDescriptor d, Transform vehicleTransform, TellaDor.Services.IGameObjectCreationService gameObjectCreationService) {
        descriptor = d;
        vehicleT = vehicleTransform;
        _gameObjectCreationService = gameObjectCreationService;
    }

    public void FireSmokeEvent() {
        // Without Init nothing happens.
        if (ObjectUtil.IsNull(descriptor)) return;
        // smokeParticlesGO stays null until the spawn callback runs. Each call in that window
        // requests another creation.
        if (ObjectUtil.IsNull(smokeParticlesGO)) {
            _gameObjectCreationService.NetCreate(descriptor.smokePrefab, OnNetSpawn);
        }
        else {
            LaunchParticles();
        }
    }

    private void OnNetSpawn(GameObject gameObject) {
        smokeParticlesGO = gameObject;
        // Parented to the vehicle so the smoke follows it, with smokePosition taken as an offset
        // in the vehicle's local space.
        smokeParticlesGO.transform.parent = vehicleT;
        smokeParticlesGO.transform.localPosition = descriptor.smokePosition;
        smokeParticles = smokeParticlesGO.GetComponentInChildren<ParticleSystem>();
        LaunchParticles();
    }

    private void LaunchParticles() {
        // EmissionModule is a struct that refers back to its particle system, so enabling it
        // through this copy changes the system itself.
        ParticleSystem.EmissionModule emmission = smokeParticles.emission;
        emmission.enabled = true;
        // Simulate(0) restarts the system from time zero before Play, so a relaunch does not
        // continue an earlier emission.
        smokeParticles.Simulate(0);
        smokeParticles.Play();
    }

    /// <summary>
    /// Detiene el smoke por overhud 
    /// </summary>
    public void StopSmokeEvent() {
        // Nothing has spawned yet, so there is nothing to stop.
        if (ObjectUtil.IsNull(smokeParticles)) return;
        if (ObjectUtil.IsNull(descriptor)) return;

        smokeParticles.Stop();
        ParticleSystem.EmissionModule emmission = smokeParticles.emission;
        emmission.enabled = false;
    }
}
