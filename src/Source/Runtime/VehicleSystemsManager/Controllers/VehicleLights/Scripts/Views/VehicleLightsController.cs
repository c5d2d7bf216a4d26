/*
 * Drives the lights of the main vehicle and its trailers from player input and vehicle state.
 * Zenject injection calls Init, which registers with the orchestrator. InitializeInScene then runs
 * InitializeLights, either at once or when the vehicle service becomes ready. That setup gathers
 * inputs and the gearbox, creates one light descriptor per vehicle, builds the _lights map of
 * VehicleLight objects, places the rotating lights and subscribes to the rotary button, then sets
 * IsReady and raises OnReady. After that, Update polls every registered light each frame, blinkers
 * and warnings run coroutines tracked in blinkCoroutines, and OnDestroy unsubscribes and releases
 * the collections.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TellaDor.Log;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;
using Zenject;

public class VehicleLightsController : MonoBehaviour, IVehicleLightsController, IInitializable , IInitializeInScene 
{
    
    [Inject] private IVehicleFactoryService vehicleFactoryService;
    [Inject] private ICoroutineService coroutineService;
    [Inject] private IVehicleService vehicleService;
    [Inject] private IInputService inputService;

    private readonly string logTag = "VehicleLightsController";
    /// <summary>
    /// Static, so every instance shares one logger, fetched from the LogManager singleton when the
    /// type is first used.
    /// </summary>
    protected static IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();
    
    /// <summary>
    /// Holds the main vehicle's input first, then the last trailer's input when there are trailers;
    /// IsBraking checks every entry.
    /// </summary>
    private List<IVehicleInput> vehicleInputs = new List<IVehicleInput>();
    
    private IVehicle vehicleQuery;
    private IVehicle lastTrailerQuery;
    private IGearbox gearboxMainVehicle;
    /// <summary>
    /// After InstantiateLightsPrefabs, index 0 is the main vehicle's descriptor, followed by
    /// trailer descriptors in trailer order; blink timing is read from index 0.
    /// </summary>
    private List<VehicleLightsDescriptor> _descriptors = new List<VehicleLightsDescriptor>();
    /// <summary>
    /// Emergency, Rotary and RearGear are added only under conditions, so lookups of those ids must
    /// tolerate absence; GetLightStatus and SetLightEnabled index directly and need a registered
    /// id.
    /// </summary>
    private Dictionary<LightID, VehicleLight> _lights = new Dictionary<LightID, VehicleLight>();
    private VehicleLightsDescriptor _vehicleLights;
    
    private const string AnimationBoolName = "Rotate";
    private const string AnimationLayerName = "RotateLights";
    private Animator _animator;
    /// <summary>
    /// Same input action as LightID.Rotary, used for the press/release subscriptions that drive the
    /// animator.
    /// </summary>
    const int RotaryActionName = (int) SimpleCarKeys.ROTATING_STACK_LIGHT;

    public bool IsReady { get; private set; }
    public event Action OnReady;

    #region IInitializable
    
    /// <summary>
    /// Left empty; the real setup runs through the orchestrator flow instead.
    /// </summary>
    public void Initialize()
    {
        
    }

    #endregion
    
    /// <summary>
    /// Zenject calls this after injection, so vehicleService and the other fields are set before
    /// the orchestrator can later call InitializeInScene.
    /// </summary>
    [Inject]
    private void Init(IOrchestrator o)
    {
        SubscribeToFlow(o);
    }
    
    private void SubscribeToInput()
    {
        // Pressing and releasing animate the rotating lights directly, apart from the per-frame
        // polling of the Rotary light.
        inputService.SubscribeButtonPressed(OnRotaryInputPressed,RotaryActionName);
        inputService.SubscribeButtonReleased(OnRotaryInputReleased,RotaryActionName);
    }
    
    private void OnRotaryInputPressed(InputEventData obj)
    {
        AnimateRotatingLights(true);
    }
    
    private void OnRotaryInputReleased(InputEventData obj)
    {
        AnimateRotatingLights(false);
    }
    

    private void InitializeLights(IService service)
    {
        // When raised by the event, a non-null service is passed and the handler detaches itself;
        // the direct call from InitializeInScene passes null and has nothing to remove.
        if (service.IsNotNull()) vehicleService.OnServiceReady -= InitializeLights;
        // Each completed spawn resyncs the rotating-light animation with the Rotary status.
        vehicleService.OnCompletedSpawn += OnSpawn;
        
        // Inputs and the gearbox must be read before InitLights, because the IsBraking and
        // RearGear status checks use them. InstantiateLightsPrefabs must precede InitLights, which
        // reads _descriptors, and InitLights must precede PositionRotatingLights, which reads
        // _lights.
        vehicleQuery = vehicleService.MainVehicle.Dynamics;
        vehicleInputs.Add(vehicleQuery.GetInteriorComponent<IVehicleInput>());
        gearboxMainVehicle = vehicleQuery.GetInteriorComponent<IGearbox>();
        InstantiateLightsPrefabs();
        InitLights();

        PositionRotatingLights();
        
        SubscribeToInput();
        // Set only after every setup step, so OnReady subscribers see a fully built light map.
        IsReady = true;

        OnReady?.Invoke();
    }

    private void OnSpawn()
    {
        CheckInputAndRotatingLightStatus();
    }

    // Prefab lights instantiations
    private void InstantiateLightsPrefabs()
    {
        // Starts a fresh list so the main vehicle's descriptor becomes index 0.
        _descriptors = new List<VehicleLightsDescriptor>();
        // Instantiate main vehicle lights
        _vehicleLights = vehicleFactoryService.MotorVehicleFactory.InstantiateLights();
        // Parent main vehicle to light
        vehicleService.MainVehicle.AddChild(_vehicleLights.transform);
        _descriptors.Add(_vehicleLights);

        // -- Trailers
        var trailerCount = vehicleService.Trailers.Length;

        //If no trailers attached to main vehicle, light setup is finished
        if (trailerCount < 1) return;
        
        // Trailer i uses TrailerFactories[i], so the factories must be indexed in step with
        // vehicleService.Trailers.
        for (var i = 0; i < vehicleService.Trailers.Length; i++)
        {
            // Instantiate trailers lights
            VehicleLightsDescriptor lightDescriptorTrailer = null;
            
            lightDescriptorTrailer = vehicleFactoryService.TrailerFactories[i].InstantiateLights();
            // A trailer with no light descriptor adds no lights; later trailers are still
            // processed.
            if (lightDescriptorTrailer.IsNull()) continue;
            vehicleService.Trailers[i].AddChild(lightDescriptorTrailer.transform);
            _descriptors.Add(lightDescriptorTrailer);
        }
        // Only the last trailer's input is added; with three trailers, that is index 2.
        lastTrailerQuery = vehicleService.Trailers[trailerCount-1].Dynamics;
        vehicleInputs.Add(lastTrailerQuery.GetInteriorComponent<IVehicleInput>());
    }
    
    //Rotating lights placing
    private void PositionRotatingLights()
    {
        // Parent rotative lights
        var containerDescriptor = vehicleService.MainVehicle.GetComponentInVehicle<SelectionRotatingLightContainerDescriptor>();
        // Without a container descriptor, the rotating lights stay where they were created and the
        // animator is never looked up or synced.
        if (containerDescriptor.IsNotNull())
        {
            List<Transform> rotatingLightsContainer = containerDescriptor.selectionRotatingLightContainers;
            for (int i = 0; i < rotatingLightsContainer.Count; i++)
            {
                if (rotatingLightsContainer[i].IsNull())
                {
                    logger.LogWarning(logTag,
                        "Rotary container is missing: " + i);
                }
                else if (rotatingLightsContainer.Count != _vehicleLights.RotatingLights.Length)
                {
                    logger.LogWarning(logTag, nameof(VehicleLightsDescriptor) + _vehicleLights.RotatingLights.Length +
                              " lenght and SelectionRotatingLightContainerDescriptor " + rotatingLightsContainer.Count +
                                             " length is different.");
                }
                else
                {
                    // Reparenting and zeroing the local position put each rotating light at its
                    // container's origin.
                    _vehicleLights.RotatingLights[i].transform.SetParent(rotatingLightsContainer[i]);
                    _vehicleLights.RotatingLights[i].transform.localPosition = Vector3.zero;
                }
            }

            _animator = vehicleService.MainVehicle.GetComponentInVehicle<Animator>();
            // The animator starts with the flag off and is then synced to the current Rotary
            // status.
            if (_animator)
                _animator.SetBool(AnimationBoolName, false);
            else
            {
                logger.LogWarning(logTag, "Animator is null in " + vehicleService.MainVehicle.Id);
            }
            
            CheckInputAndRotatingLightStatus();
        }
    }

    private void CheckInputAndRotatingLightStatus()
    {
        // Rotary is registered only when the main vehicle's descriptor has rotating lights.
        if (_lights.ContainsKey(LightID.Rotary))
        {
            var lightStatus = GetLightStatus(LightID.Rotary);
            AnimateRotatingLights(lightStatus);
        }
    }

    private void AnimateRotatingLights(bool status)
    {
        // With no animator found, animation requests do nothing.
        if (_animator != null)
        {
            _animator.SetBool(AnimationBoolName, status);
        }
    }
    
    private void InitLights()
    {
        // One renderer per descriptor, in descriptor order.
        var renderer = LoadRenderer();

        // Clearing first keeps the Add calls below from meeting existing keys.
        _lights.Clear();
        // Each VehicleLight gets its id, a shader property name, the renderers, a status check,
        // the method called when it is applied, and every matching Light across the vehicles.
        _lights.Add(LightID.SideLight, new VehicleLight(LightID.SideLight, "_Position", renderer,
            () => inputService.GetButton(LightID.SideLight.InputAction), SetLightsDefaultBehaviour, AllLightsOfType(LightID.SideLight)));
        _lights.Add(LightID.DippedBeam, new VehicleLight(LightID.DippedBeam, "_Dips", renderer,
            () => inputService.GetButton(LightID.DippedBeam.InputAction), SetLightsDefaultBehaviour, AllLightsOfType(LightID.DippedBeam)));
        _lights.Add(LightID.FullBeam, new VehicleLight(LightID.FullBeam, "_Beams", renderer,
            () => inputService.GetButton(LightID.FullBeam.InputAction), SetLightsDefaultBehaviour, AllLightsOfType(LightID.FullBeam)));
        _lights.Add(LightID.LightBurst, new VehicleLight(LightID.FullBeam, "_Beams", renderer,
            () => inputService.GetButton(LightID.LightBurst.InputAction), SetLightBurst, AllLightsOfType(LightID.FullBeam)));
        _lights.Add(LightID.FrontFog, new VehicleLight(LightID.FrontFog, "_FFog", renderer,
            () => inputService.GetButton(LightID.FrontFog.InputAction), SetLightsDefaultBehaviour, AllLightsOfType(LightID.FrontFog)));
        _lights.Add(LightID.RearFog, new VehicleLight(LightID.RearFog, "_BFog", renderer,
            () => inputService.GetButton(LightID.RearFog.InputAction), SetLightsDefaultBehaviour, AllLightsOfType(LightID.RearFog)));
        _lights.Add(LightID.LeftBlinker, new VehicleLight(LightID.LeftBlinker, "_LBlinker", renderer,
            () => inputService.GetButton(LightID.LeftBlinker.InputAction), SetBlinker, AllLightsOfType(LightID.LeftBlinker)));
        _lights.Add(LightID.RightBlinker, new VehicleLight(LightID.RightBlinker, "_RBlinker", renderer,
            () => inputService.GetButton(LightID.RightBlinker.InputAction), SetBlinker, AllLightsOfType(LightID.RightBlinker)));
        _lights.Add(LightID.Warning, new VehicleLight(LightID.Warning, "", renderer,
            () => inputService.GetButton(LightID.Warning.InputAction), SetWarnings, AllLightsOfType(LightID.Warning)));
        // Brake status comes from IsBraking rather than a button.
        _lights.Add(LightID.Brake, new VehicleLight(LightID.Brake, "_Brakes", renderer, IsBraking,
            SetLightsDefaultBehaviour, AllLightsOfType(LightID.Brake)));
        _lights.Add(LightID.FrontWorkLight, new VehicleLight(LightID.FrontWorkLight, "_B", renderer,
            () => inputService.GetButton(LightID.FrontWorkLight.InputAction), SetLightsDefaultBehaviour, AllLightsOfType(LightID.FrontWorkLight)));
        _lights.Add(LightID.BackWorkLight, new VehicleLight(LightID.BackWorkLight, "_G", renderer,
            () => inputService.GetButton(LightID.BackWorkLight.InputAction), SetLightsDefaultBehaviour, AllLightsOfType(LightID.BackWorkLight)));

        // Emergency and Rotary are registered only when the main vehicle's descriptor has a
        // non-empty array for them, though their Light lists are gathered from every descriptor.
        CheckAndAdd(LightID.Emergency,
            new VehicleLight(LightID.Emergency, "_Emergency", renderer,
                () => inputService.GetButton(LightID.Emergency.InputAction), SetBlinker, AllLightsOfType(LightID.Emergency)),
            _vehicleLights.RearEmergencyLights);
        CheckAndAdd(LightID.Rotary, new VehicleLight(LightID.Rotary, "_R", renderer,
            () => inputService.GetButton(LightID.Rotary.InputAction), SetLightsDefaultBehaviour, AllLightsOfType(LightID.Rotary)),
            _vehicleLights.RotatingLights);
        // RearGear exists only when the main vehicle has a gearbox; its status is on while the
        // gear is negative.
        if (gearboxMainVehicle != null)
            _lights.Add(LightID.RearGear, new VehicleLight(LightID.RearGear, "_BackGear", renderer, () =>
                gearboxMainVehicle.Gear() < 0, SetLightsDefaultBehaviour, AllLightsOfType(LightID.RearGear)));
        
        // Each light is called once with true after the map is complete, while Update calls with
        // false every frame.
        foreach (var light in _lights.Values)
            light.DoSetMethod(true);
    }

    private List<SkinnedMeshRenderer> LoadRenderer()
    {
        var renderer = new List<SkinnedMeshRenderer>();
        
        foreach(var d in _descriptors)
        {
            // Vehicle resolves the mesh descriptor lazily from the descriptor's parent.
            renderer.Add(d.Vehicle.mainSkinnedMesh);
        }

        return renderer;
    }

    private void CheckAndAdd(LightID lightId, VehicleLight vehicleLight, Light[] lightDescriptor)
    {
        // A null or empty array leaves the id unregistered, and the VehicleLight built by the
        // caller is discarded.
        if (lightDescriptor.IsNotNull() && lightDescriptor.Length != 0)
            _lights.Add(lightId, vehicleLight);
    }

    private bool IsBraking()
    {
        // For example, if the main vehicle is not braking but the trailer reports braking and no
        // hidden brake, the result is true.
        return vehicleInputs.Any(input => input.IsBraking() && !input.IsHiddenBrake());
    }
    
    private List<Light> AllLightsOfType(LightID lightType)
    {
        var result = new List<Light>();
        // Results are concatenated over all descriptors, main vehicle first; matching uses
        // LightID.Equals, which compares input action values.
        foreach (var descriptor in _descriptors)
        {
            if (lightType.Equals(LightID.SideLight))
                result.AddRange(descriptor.PositionLights);
            if (lightType.Equals(LightID.DippedBeam))
                result.AddRange(descriptor.BeamLights);
            if (lightType.Equals(LightID.FullBeam))
                result.AddRange(descriptor.FullBeamLights);
            if (lightType.Equals(LightID.FrontFog))
                result.AddRange(descriptor.FrontFogLights);
            if (lightType.Equals(LightID.RearFog))
                result.AddRange(descriptor.RearFogLights);
            if (lightType.Equals(LightID.LeftBlinker))
                result.AddRange(descriptor.LeftBlinkerLights);
            if (lightType.Equals(LightID.RightBlinker))
                result.AddRange(descriptor.RightBlinkerLights);
            if (lightType.Equals(LightID.Brake))
                result.AddRange(descriptor.BrakeLights);
            if (lightType.Equals(LightID.RearGear))
                result.AddRange(descriptor.RearGearLights);
            if (lightType.Equals(LightID.Emergency))
                result.AddRange(descriptor.RearEmergencyLights);
            if (lightType.Equals(LightID.Rotary))
                result.AddRange(descriptor.RotatingLights);
            if (lightType.Equals(LightID.FrontWorkLight))
                result.AddRange(descriptor.FrontWorkLights);
            if (lightType.Equals(LightID.BackWorkLight))
                result.AddRange(descriptor.BackWorkLights);
        }
        return result;
    }

    public void Update()
    {
     
        foreach (var light in _lights.Values)
        {
            // Polls every registered light each frame.
            light.DoSetMethod(false);
        }
    }

    private void SetLightsDefaultBehaviour(LightID id)
    {

        // Ids not in the map are ignored.
        if (_lights.ContainsKey(id))
        {
            _lights[id].SetLights();
            _lights[id].SetShader();
        }
    }

    /// <summary>
    /// Maps each blinking id to its running coroutine; StopBlink removes the entry.
    /// </summary>
    private readonly Dictionary<LightID, IEnumerator<float>> blinkCoroutines = new Dictionary<LightID, IEnumerator<float>>();
    public void SetBlinker(LightID blinker)
    {
        // While Warning is on, blinker changes are ignored except for Emergency.
        if (_lights.ContainsKey(LightID.Warning) && _lights[LightID.Warning].CurrentStatus &&
            !blinker.Equals(LightID.Emergency)) return;

        // An active blinker starts a blink coroutine at the main vehicle's blink time; an inactive
        // one stops any running blink and falls back to default lights and shader.
        if (_lights.ContainsKey(blinker) && _lights[blinker].CurrentStatus)
            blinkCoroutines.Add(blinker, coroutineService.StartCoroutine(this,
                _lights[blinker].Blink(_descriptors[0].BlinkTime)));
        else
        {
            if (blinkCoroutines.ContainsKey(blinker))
            {
                StopBlink(blinker);
            }

            SetLightsDefaultBehaviour(blinker);
        }
    }

    public void SetLightBurst(LightID burst)
    {
        if (_lights.ContainsKey(burst))
            _lights[burst].Burst();
    }

    public void SetWarnings(LightID warning)
    {
        // Both blinkers are stopped first, so their entries are gone before new coroutines are
        // added under the same keys.
        StopBlink(LightID.LeftBlinker);
        StopBlink(LightID.RightBlinker);

        if (_lights.ContainsKey(warning) && _lights[warning].CurrentStatus)
        {
            blinkCoroutines.Add(LightID.LeftBlinker, coroutineService.StartCoroutine(this,
                _lights[LightID.LeftBlinker].Blink(_descriptors[0].BlinkTime)));
            blinkCoroutines.Add(LightID.RightBlinker, coroutineService.StartCoroutine(this,
                _lights[LightID.RightBlinker].Blink(_descriptors[0].BlinkTime)));
        }
        else
        {
            // Both blinkers are always registered by InitLights, so direct indexing holds here.
            _lights[LightID.RightBlinker].DoSetMethod(true);
            _lights[LightID.LeftBlinker].DoSetMethod(true);
        }
    }

    private void StopBlink(LightID blinker)
    {
        // Does nothing if the id is not blinking.
        if (!blinkCoroutines.ContainsKey(blinker)) return;

        coroutineService.StopCoroutine(this, blinkCoroutines[blinker]);
        blinkCoroutines.Remove(blinker);
    }

    public bool GetLightStatus(LightID lightID)
    {
        // The id must be registered, or the dictionary indexer throws.
        return _lights[lightID].CurrentStatus;
    }

    public void SetLightEnabled(LightID lightID, bool IsEnabled)
    {
        _lights[lightID].SetEnable(IsEnabled);
    }

    private void UnSubscribeInput()
    {
        inputService.UnsubscribeButtonPressed(OnRotaryInputPressed,RotaryActionName);
        inputService.UnsubscribeButtonReleased(OnRotaryInputReleased,RotaryActionName);
        // Also detaches the spawn handler attached in InitializeLights.
        vehicleService.OnCompletedSpawn -= OnSpawn;
    }

    #region Resource and Memory clean management

    private void OnDestroy()
    {
        UnSubscribeInput();
        // Unsubscribing first keeps input callbacks from running against the collections that are
        // about to be nulled.
        CleanResources();
    }

    private void CleanResources()
    {
        _descriptors.Clear();
        _descriptors = null;
        _lights.Clear();
        _lights = null;
        vehicleInputs.Clear();
        vehicleInputs = null;
        // Loops over a copy of the keys so values can be assigned during the loop.
        foreach (var key in new List<LightID>(blinkCoroutines.Keys))
        {
            blinkCoroutines[key].Dispose();
            blinkCoroutines[key] = null;
        }
        
    }
    
    #endregion

    #region Event subscription methods for the VR Orchestration Flow

    /// <summary>
    ///     Custom method that will be used by the orchestrator to register this object as a subscriber to different states in
    ///     the orchestration. This method will be invoked before the first frame update.
    /// </summary>
    /// <param name="orchestrator">The object in charge of managing object registration to orchestration states</param>
    public void SubscribeToFlow(IOrchestrator orchestrator)
    {
        // Registers this object so the orchestrator calls InitializeInScene.
        orchestrator.SubscribeInitializeInScene(this);
    }

    /// <summary>
    ///     This method will be invoked during the OnInitializeInScene state
    /// </summary>
    public void InitializeInScene()
    {
        // If the vehicle service is already ready, lights are set up now; otherwise setup waits
        // for OnServiceReady.
        if (vehicleService.IsServiceReady) InitializeLights(null);
        else vehicleService.OnServiceReady += InitializeLights;
    }

    /// <summary>
    /// A closed set of light ids, built only through the static fields, each carrying an input
    /// action value that also serves as its identity in Equals.
    /// </summary>
    public class LightID
    {
        private LightID(int inputAction)
        {
            this.inputAction = inputAction;
        }

        public static LightID SideLight = new LightID((int) SimpleCarKeys.POSITION_LIGHT);
        public static LightID DippedBeam = new LightID((int) SimpleCarKeys.MIDDLE_LIGHT);
        public static LightID FullBeam = new LightID((int) SimpleCarKeys.HIGHT_BEAM_LIGHT);
        public static LightID FrontFog = new LightID((int) SimpleCarKeys.FRONT_FOG_LMP);
        public static LightID RearFog = new LightID((int) SimpleCarKeys.BACK_FOG);

        public static LightID LeftBlinker = new LightID((int) SimpleCarKeys.LIGHT_SIGNAL_LEFT);
        public static LightID RightBlinker = new LightID((int) SimpleCarKeys.LIGHT_SIGNAL_RIGHT);
        public static LightID Warning = new LightID((int) SimpleCarKeys.WARNING_SWITCH);
        public static LightID Brake = new LightID((int) SimpleCarKeys.BRAKE);
        public static LightID RearGear = new LightID(53);
        public static LightID Emergency = new LightID((int) SimpleCarKeys.EMERGENCY);
        public static LightID Rotary = new LightID((int) SimpleCarKeys.ROTATING_STACK_LIGHT);
        public static LightID LightBurst = new LightID((int) SimpleCarKeys.LIGHT_BURST);

        public static LightID FrontWorkLight = new LightID((int) SimpleCarKeys.WORK_LIGHTS);
        /// <summary>
        /// Carries the same action as FrontWorkLight, so Equals treats the two as equal and both
        /// read the same button.
        /// </summary>
        public static LightID BackWorkLight = new LightID((int) SimpleCarKeys.WORK_LIGHTS);
        
        private int inputAction;
        
        public int InputAction
        {
            get { return inputAction; }
            set { inputAction = value; }
        }
        
        /// <summary>
        /// Equality is by input action value only.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Null or any non-LightID object compares unequal.
            if (!(obj is LightID)) return false;
            var l = obj as LightID;
            return l.inputAction == inputAction;
        }
    }

    #endregion

}
