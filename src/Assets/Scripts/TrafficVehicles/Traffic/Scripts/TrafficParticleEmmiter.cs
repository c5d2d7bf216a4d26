/*
 * Drives a vehicle's dust particle effect, which emits only on gravel scenery, in clear-day sunny
 * weather, and while the car moves faster than 5. Particle start speed is scaled by current over
 * maximum speed. Zenject injection subscribes the component to the orchestrator. InitializeInScene
 * fetches the car components and dust clone, checks the floor, and then follows environment
 * changes until FinalizeInExercise unsubscribes. The component destroys itself when the car has no
 * graphics descriptor or the first allowed ground is not gravel.
 */
using System;
using UnityEngine;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;

public class TrafficParticleEmmiter : MonoBehaviour, IInitializeInScene, IFinalizeInExercise
{
    private IEnvironmentService _environmentService;
    private ITrafficService _trafficService;
    private IGlobalSceneryService _globalSceneryService;

    private ParticleSystem _dustCloud;
    private SMKTrafficAI _trafficAI;
    private SMKTrafficSimpleCar _simplecar;
    
    private ParticleSystem.EmissionModule emitter;
    private float _initialSpeed;

    private bool _emissionAuthorized;
    private ParticleSystem.EmissionModule _emitter;
    
    #region Services Init
    /// <summary>
    /// Service Injection
    /// </summary>
    [Inject]
    private void Resolve(IOrchestrator orchestrator, IEnvironmentService environmentService, IGlobalSceneryService globalSceneryService)
    {
        SubscribeToFlow(orchestrator);
        _environmentService = environmentService;
        _globalSceneryService = globalSceneryService;
    }

    public void SubscribeToFlow(IOrchestrator orchestrator)
    {
        orchestrator.SubscribeInitializeInScene(this);
        orchestrator.SubscribeFinalizeInExercise(this);
    }
    #endregion

    /// <summary>
    /// Called once after Dependencies are injected
    /// </summary>
    public void InitializeInScene()
    {
        RetrieveCarComponents();
        CheckFloor();
        _environmentService.OnEnvConfiguration += OnEnvironmentConfiguration;
    }

    public void FinalizeInExercise()
    {
        _environmentService.OnEnvConfiguration -= OnEnvironmentConfiguration;
    }

    private void RetrieveCarComponents()
    {
        _simplecar = GetComponent<SMKTrafficSimpleCar>();
        _trafficAI = GetComponent<SMKTrafficAI>();

        var graphicsdescriptor = GetComponentInChildren<JALTALORTrafficVehicleGraphicsDescriptor>();

        if (graphicsdescriptor != null)
        {
            _dustCloud = graphicsdescriptor.DustParticleClone;
            if (ObjectUtil.IsNotNull(_dustCloud))
            {
                _dustCloud.gameObject.SetActive(true);
                // EmissionModule is a struct handle onto the particle system, so toggling enabled
                // through this cached copy changes the live system.
                _emitter = _dustCloud.emission;
                _emitter.enabled = false;
                // The original start speed is kept as the reference that Update scales.
                _initialSpeed = _dustCloud.startSpeed;
            }
        }
        else
        {
            // Coche sin descriptores
            UnityEngine.Object.Destroy(this);
        }
    }

    private void CheckFloor()
    {
        // Only the first allowed ground is examined, and only by its material name.
        PhysicMaterial currentPhysicMaterial = _globalSceneryService.SceneryData.allowedGrounds[0];
        if (currentPhysicMaterial.name != "Gravel")
        {
            UnityEngine.Object.Destroy(this);
        }
        else
        {
            // Applies the current configuration at once so the emission state does not wait for
            // the next change event.
            OnEnvironmentConfiguration(_environmentService.EnvironmentConfig);
        }
    }

    /// <summary>
    /// Called when the vehicle spawned
    /// </summary>
    public void Initialize()
    {
        this.enabled = true;
    }

    void Update()
    {
        if (!_emissionAuthorized || ObjectUtil.IsNull(_dustCloud))
        {
            return;
        }

        if (_trafficAI.CarSpeed > 5)
        {
            // Start speed is the original value times the speed ratio: original 2 at speed 30 of a
            // maximum 60 gives 1.
            _dustCloud.startSpeed = (_initialSpeed * _trafficAI.CarSpeed/_simplecar.maxSpeed);
            _emitter.enabled = true;
        }
        else
        {
            _emitter.enabled = false;
        }
    }

    private void OnEnvironmentConfiguration(IEnvironmentConfiguration environmentConfiguration)
    {
        if (environmentConfiguration.CurrentDaytime == EnvironmentParams.TDaytime.CLEAR_DAY &&
            environmentConfiguration.CurrentWeather == EnvironmentParams.TWeather.SUNNY)
        {
            _emissionAuthorized = true;
        }
        else
        {
            _emissionAuthorized = false;
            // The guard covers cars whose descriptor has no dust clone, where the emitter was
            // never assigned.
            if (ObjectUtil.IsNotNull(_dustCloud))
            {
                _emitter.enabled = false;
            }
        }
    }
}
