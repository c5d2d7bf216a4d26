/*
 * Drives the mining particle effects of the main vehicle's shovel arm. When the vehicle service
 * reports the vehicle ready, it sorts the particle descriptors that match this sand container's
 * arm into four lists by emitter type. Cargo ratio changes from the sand container start the throw
 * or dig emitters, and Update stops them once particleOffsetTime seconds pass without another
 * change. Push emitters follow the dig manipulator's PUSH state, and movement emitters follow
 * track input or vehicle speed. When the environment service is ready, each descriptor that has an
 * environment configuration gets the current config applied and is subscribed to later changes,
 * and FinalizeInScene removes those subscriptions. The component stays disabled, so Update does
 * not run, until the vehicle is ready.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using VehicleDynamics;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;



public class MiningParticleController: MonoBehaviour, IInitializeInScene, IFinalizeInScene {

    /// <summary>
    /// Supplies the arm side used to filter descriptors, raises the cargo ratio events and exposes
    /// the dig manipulator that Update reads, so it must be assigned before the vehicle becomes
    /// ready.
    /// </summary>
    public SandContainer _sandContainer;

    List<MiningParticleDescriptor> _throwParticleDescriptors = new List<MiningParticleDescriptor>();
    List<MiningParticleDescriptor> _diggParticleDescriptors = new List<MiningParticleDescriptor>();
    List<MiningParticleDescriptor> _pushParticleDescriptors = new List<MiningParticleDescriptor>();
    List<MiningParticleDescriptor> _movementParticleDescriptors = new List<MiningParticleDescriptor>();

    /// <summary>
    /// Grace period in seconds. For example, with 2, a cargo change at t=10 keeps the throw or dig
    /// emitters running until Update sees t past 12; push emitters use the same delay after pushing
    /// ends.
    /// </summary>
    public float particleOffsetTime = 2;
    /// <summary>
    /// Overwritten from _sandContainer.isBackArm when the vehicle is ready, so the inspector value
    /// only matters before that.
    /// </summary>
    public bool isBackArm = false;

    private IVehicleRigidbody _vehicleRigidbody;

    [SerializeField]
    double _vehicleSpeedThreshold = 5;
    /// <summary>
    /// Makes Play and Stop run only on a change between moving and still, not on every frame.
    /// </summary>
    bool movementActive = false;

    [Inject]
    void Initialize(IOrchestrator o) {
        SubscribeToFlow(o);
        // Update reads the descriptor lists and _vehicleRigidbody, so it stays off until
        // OnVehicleServiceReady has filled them.
        this.enabled = false;
    }

    void OnVehicleServiceReady() {
        // Descriptors for both arms come back here; the loop below keeps only those on this
        // container's arm side.
        MiningParticleDescriptor[] particleDesc = _vehicleService.MainVehicle.GetComponentsInVehicle<MiningParticleDescriptor>();
        _trackController = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ITracks>();
        // When there are no tracks, this flag short-circuits the track checks in Update, so
        // _trackController is never read.
        _isTrackVehicle = ObjectUtil.IsNotNull(_trackController);

        isBackArm = _sandContainer.isBackArm;

        foreach (MiningParticleDescriptor pd in particleDesc) {
            // Descriptors for the other arm, and types outside the four listed, are ignored.
            if (pd.isBackArm == isBackArm) {
                if (pd.ParticleEmmiterType == TMiningParticleSystem.DIGGER) {
                    _diggParticleDescriptors.Add(pd);
                } else if (pd.ParticleEmmiterType == TMiningParticleSystem.THROWER) {
                    _throwParticleDescriptors.Add(pd);
                } else if (pd.ParticleEmmiterType == TMiningParticleSystem.PUSHER) {
                    _pushParticleDescriptors.Add(pd);
                } else if (pd.ParticleEmmiterType == TMiningParticleSystem.MOVEMENT) {
                    _movementParticleDescriptors.Add(pd);
                }
            }
        }
        _sandContainer.OnRatioVariation += _cargoContainer_OnRatioVariation;
        _vehicleRigidbody = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleRigidbody>();
        this.enabled = true;
        // If the environment service is not ready yet, EnvironmentReady applies the configurations
        // later and then unsubscribes itself.
        if (_environmentService.IsServiceReady) {
            SubscribeParticlesSystems();
        }
        else {
            _environmentService.OnServiceReady += EnvironmentReady;
        }
    }

    /// <summary>
    /// A falling cargo value means sand is leaving the shovel, so the throw emitters play; a rise
    /// or equal value plays the dig emitters. For example, 40 to 35 plays throw and 35 to 40 plays
    /// dig.
    /// </summary>
    private void _cargoContainer_OnRatioVariation(float previousCargo, float newCargo, CargoType cargoType) {
        if (cargoType == CargoType.SAND && _sandContainer.isActiveAndEnabled) {
            if (previousCargo > newCargo) {
                foreach (MiningParticleDescriptor pd in _throwParticleDescriptors) {
                    if (!pd.ParticleEmmiter.isPlaying)
                        pd.ParticleEmmiter.Play();
                }
            } else {
                foreach (MiningParticleDescriptor pd in _diggParticleDescriptors)
                    if (!pd.ParticleEmmiter.isPlaying)
                        pd.ParticleEmmiter.Play();
            }
        }

        // This runs for every cargo type, so any change keeps the throw and dig emitters alive for
        // another particleOffsetTime seconds.
        _lastTime = Time.timeSinceLevelLoad;
        this.enabled = true;
    }

    float _timeTillSleep;
    float _lastTime;
    float _lastTimeforPush;
    ITracks _trackController;
    bool _isTrackVehicle;
    void Update() {
        // _lastTimeforPush records the last frame that pushed meshes, so the push emitters keep
        // running for particleOffsetTime after pushing ends.
        if (_sandContainer._manipulatorDigg._containerState == TContainerState.PUSH && _sandContainer._manipulatorDigg.hasPushedMeshes) {
            _lastTimeforPush = Time.timeSinceLevelLoad;
            foreach (MiningParticleDescriptor pd in _pushParticleDescriptors) {
                if (!pd.ParticleEmmiter.isPlaying)
                    pd.ParticleEmmiter.Play();
            }
        } else if (Time.timeSinceLevelLoad - _lastTimeforPush > particleOffsetTime) {

            foreach (MiningParticleDescriptor pd in _pushParticleDescriptors) {
                pd.ParticleEmmiter.Stop();
            }
        }
        if (Time.timeSinceLevelLoad - _lastTime > particleOffsetTime) {
            foreach (MiningParticleDescriptor pd in _throwParticleDescriptors) {
                pd.ParticleEmmiter.Stop();
            }
            foreach (MiningParticleDescriptor pd in _diggParticleDescriptors) {
                pd.ParticleEmmiter.Stop();
            }
        }
        if (!movementActive) {
            // Starts when a tracked vehicle has non-zero track input, or when the absolute speed
            // exceeds _vehicleSpeedThreshold.
            if ((_isTrackVehicle == true && TracksAreMoving() == true) || Mathf.Abs(_vehicleRigidbody.SpeedInKilometersPerHour()) > _vehicleSpeedThreshold) {
                foreach (MiningParticleDescriptor pd in _movementParticleDescriptors) {
                    pd.ParticleEmmiter.Play();
                    movementActive = true;
                }
            }
        } else {
            // This is the exact negation of the start condition, so there is no gap between them:
            // exactly 5 km/h with idle tracks stops the emitters when the threshold is 5.
            if (!(_isTrackVehicle == true && TracksAreMoving() == true) && Mathf.Abs(_vehicleRigidbody.SpeedInKilometersPerHour()) <= _vehicleSpeedThreshold) {
                foreach (MiningParticleDescriptor pd in _movementParticleDescriptors) {
                    pd.ParticleEmmiter.Stop();
                    movementActive = false;
                }
            }
        }
    }

    private bool TracksAreMoving() {
        // Either track alone counts as moving, for example LeftTrack 0.3 with RightTrack 0.
        return _trackController.LeftTrack != 0 || _trackController.RightTrack != 0;
    }

    /// <summary>
    /// Stops only the throw and dig emitters; push and movement emitters are left as they are.
    /// </summary>
    void OnDisable() {
        foreach (MiningParticleDescriptor pd in _throwParticleDescriptors) {
            pd.ParticleEmmiter.Stop();
        }
        foreach (MiningParticleDescriptor pd in _diggParticleDescriptors) {
            pd.ParticleEmmiter.Stop();
        }
    }

    public void SubscribeToFlow(IOrchestrator orchestrator) {
        orchestrator.SubscribeInitializeInScene(this);
    }

    public void InitializeInScene() {
        // Defers all setup to OnVehicleServiceReady.
        _vehicleService.SubscribeVehicleReady(OnVehicleServiceReady);
    }
    public void FinalizeInScene() {
        // Removes every handler added by SubscribeToEnvironmentChange; clearing the list makes a
        // repeat call do nothing.
        foreach (ParticleSystemEnvironmentConfiguration configuration in _subscribedEnvironmentConfigurations) {
            _environmentService.OnEnvConfiguration -= configuration.OnEnvConfiguration;
        }
        _subscribedEnvironmentConfigurations.Clear();
    }


    private void EnvironmentReady(IService service) {
        // A null service is ignored, and the handler stays subscribed for a later call.
        if (service != null) {
            _environmentService.OnServiceReady -= EnvironmentReady;
            SubscribeParticlesSystems();
        }
    }


    private void SubscribeToEnvironmentChange(MiningParticleDescriptor miningParticleDescriptor)
    {
        // This field holds only the latest lookup; the list keeps every subscribed configuration
        // so they can be removed later.
        particleSystemEnvironmentConfiguration = miningParticleDescriptor.gameObject.GetComponent<ParticleSystemEnvironmentConfiguration>();
       if (ObjectUtil.IsNotNull(particleSystemEnvironmentConfiguration))
        {
            // Applies the current config at once, so the emitter matches the environment before
            // the first change event.
            particleSystemEnvironmentConfiguration.OnEnvConfiguration(_environmentService.EnvironmentConfig);
            _environmentService.OnEnvConfiguration += particleSystemEnvironmentConfiguration.OnEnvConfiguration;
            _subscribedEnvironmentConfigurations.Add(particleSystemEnvironmentConfiguration);
        }
    }

    private void SubscribeParticlesSystems()
    {
        for (int i = 0; i < _movementParticleDescriptors.Count; i++)
        {
            SubscribeToEnvironmentChange(_movementParticleDescriptors[i]);
        }
        for (int i = 0; i < _diggParticleDescriptors.Count; i++)
        {
            SubscribeToEnvironmentChange(_diggParticleDescriptors[i]);
        }
        for (int i = 0; i < _pushParticleDescriptors.Count; i++)
        {
            SubscribeToEnvironmentChange(_pushParticleDescriptors[i]);
        }
        for (int i = 0; i < _throwParticleDescriptors.Count; i++)
        {
            SubscribeToEnvironmentChange(_throwParticleDescriptors[i]);
        }
    }

    /// <summary>
    /// Injected services read in OnVehicleServiceReady, InitializeInScene and the environment
    /// subscription methods.
    /// </summary>
    [Inject]
    IVehicleService _vehicleService;

    [Inject]
    IEnvironmentService _environmentService;
    private ParticleSystemEnvironmentConfiguration particleSystemEnvironmentConfiguration;
    private List<ParticleSystemEnvironmentConfiguration> _subscribedEnvironmentConfigurations = new List<ParticleSystemEnvironmentConfiguration>();
}
