/*
 * Spawns a cargo dumper on the lane of the call zone the player vehicle is in, holds it paused and
 * frozen, and lets it go on a horn press while it is nearly still. The vehicle-pool event wires
 * the enter and exit triggers of every call zone. Entering a zone attaches its security trigger,
 * subscribes horn handling and starts the CheckDumper loop, which spawns a dumper whenever none is
 * active. Leaving the zone, entering its security trigger or a vehicle respawn stops both, and
 * leaving the security trigger resumes them.
 */
using System.Collections;
using UnityEngine;
using Zenject;
using TellaDor.Services;

public class CargoDumperSpawnerManager : MonoBehaviour
{
    [Zenject.Inject] private TellaDor.Services.IInputService inputService;
    private TellaDor.Services.IMiningOperationsService miningOperationsService;
    private ISceneryCargoManager sceneryCargoManager;

    /// <summary>
    /// Input action id used for every horn subscription and button query here.
    /// </summary>
    private const int actionClaxon = 33;

    private DumperCallZoneDescriptor[] dumperCallZones;
    /// <summary>
    /// Edge flag that stays true while the horn is held, so one press lets go of at most one
    /// dumper.
    /// </summary>
    private bool hornPressed = false;

    private int zoneID;

    private TSTrafficAI dumper;
    private Rigidbody dumperRB;
    private bool dumperIsLeaving = false;

    /// <summary>
    /// True from a horn release until CheckDumper finds the dumper gone or inactive.
    /// </summary>
    public bool DumperIsLeaving{get => dumperIsLeaving;}

    private DumperCallZoneDescriptor _currentZone;
    private RigidBodyObservable _securityZone;

    private VehicleDynamics.IVehicleService _vehicleService = null;
    /// <summary>
    /// Keeps a second CheckDumper from starting; each start and stop of that coroutine updates this
    /// flag.
    /// </summary>
    private bool isCheckDumperRunning = false;

    public void Initialize(TellaDor.Services.IMiningOperationsService _miningOperationsService, VehicleDynamics.IVehicleService _vehicleService)
    {
       // Sets hornPressed from the live button state, so a horn held during setup cannot release
       // the first dumper until it is let go; if input is not ready, the read waits for its ready
       // event.
       if(!inputService.IsServiceReady)
        {
            inputService.OnServiceReady += (IService service) =>
            {
                hornPressed = inputService.GetButton(actionClaxon);
            };
        }
        else
            hornPressed = inputService.GetButton(actionClaxon);
        
        this._vehicleService = _vehicleService;
        _vehicleService.OnStartSpawn += OnRespawn;
        
        miningOperationsService = _miningOperationsService;
        miningOperationsService.IsVehiclePoolReady += SubscribeCallZoneTriggers;
        sceneryCargoManager = miningOperationsService.GetCargoManager();
    }

    private void SubscribeCallZoneTriggers()
    {
        // Start dumper flow in starting and intermediate zones
        dumperCallZones = FindObjectsOfType(typeof(DumperCallZoneDescriptor)) as DumperCallZoneDescriptor[];
        foreach (DumperCallZoneDescriptor zone in dumperCallZones)
        {
            RigidBodyObservable rigidBody = zone.gameObject.GetComponent<RigidBodyObservable>();
            rigidBody.OnTriggerEnterObserver += StartDumperFlow;
            rigidBody.OnTriggerExitObserver += StopDumperFlow;

            // Covers a vehicle that is already inside a zone when the triggers are wired by
            // starting the flow from the bounds check.
            if (zone.GetComponent<Collider>().bounds.Contains(_vehicleService.MainVehicle.Model3D.transform.position)) 
            {
                StartDumperFlow(zone);
                
            }
        }
    }

    /// <summary>
    /// Starts the flow on the first Player contact from a stay trigger, then removes itself from
    /// every call zone so it acts only once.
    /// </summary>
    private void SimulationStartFlow(Collider col, GameObject self)
    {
        if (col.tag == "Player")
        {
            StartDumperFlow(col, self);
            foreach (DumperCallZoneDescriptor zone in dumperCallZones)
            {
                RigidBodyObservable rigidBody = zone.gameObject.GetComponent<RigidBodyObservable>();
                rigidBody.OnTriggerStayObserver -= SimulationStartFlow;
            }
        }
    }

    /// <summary>
    /// Entry into a call zone from a trigger; does the same setup as the zone overload but gets the
    /// descriptor from the object that fired the trigger.
    /// </summary>
    private void StartDumperFlow(Collider col, GameObject self)
    {
        if (col.tag == "Player")
        {
            // Get the DCZD component that contains the logic
            DumperCallZoneDescriptor dumperCallZoneDescriptor = self.GetComponent<DumperCallZoneDescriptor>();

            _securityZone = dumperCallZoneDescriptor.securityTrigger;
            _securityZone.OnTriggerEnterObserver += SecurityStopDumperFlow;
            _securityZone.OnTriggerExitObserver += SecurityStartDumperFlow;

            // En caso de querer respawnear volquete con tspler dentro de -> ColliderManager Collides with object
            if (dumperCallZoneDescriptor != _currentZone  && dumper != null)
                miningOperationsService.DisableDumper(dumper);

            // The current zone and its lane decide where SpawnDumper places the next dumper and
            // which unload zone it is given.
            _currentZone = dumperCallZoneDescriptor;
            zoneID = dumperCallZoneDescriptor.LaneID;
            

            // Subscribe dumper Callback for a dumper spawn
            inputService.SubscribeButtonPressed(ReleaseDumper, actionClaxon);
            inputService.SubscribeButtonReleased(ReleaseDumper, actionClaxon);


            // With no dumper present, CheckDumper spawns at once, so entering a zone gives a
            // dumper straight away.
            if (!isCheckDumperRunning)
            {
                StartCoroutine("CheckDumper");
                isCheckDumperRunning = true;
            }
        }
    }

    /// <summary>
    /// Used when the vehicle is already inside a zone at wiring time; same as the trigger overload
    /// without the Player tag check.
    /// </summary>
    private void StartDumperFlow(DumperCallZoneDescriptor zone)
    {
        _securityZone = zone.securityTrigger;
        _securityZone.OnTriggerEnterObserver += SecurityStopDumperFlow;
        _securityZone.OnTriggerExitObserver += SecurityStartDumperFlow;

        // En caso de querer respawnear volquete con tspler dentro de -> ColliderManager Collides with object
        if (zone != _currentZone && dumper != null)
            miningOperationsService.DisableDumper(dumper);

        _currentZone = zone;
        zoneID = zone.LaneID;


        // Subscribe dumper Callback for a dumper spawn
        inputService.SubscribeButtonPressed(ReleaseDumper, actionClaxon);
        inputService.SubscribeButtonReleased(ReleaseDumper, actionClaxon);


        if (!isCheckDumperRunning)
        {
            StartCoroutine("CheckDumper");
            isCheckDumperRunning = true;
        }
    }

    /// <summary>
    /// Leaving the security trigger brings back horn handling and the spawn loop and leaves the
    /// zone and security hooks as they are.
    /// </summary>
    private void SecurityStartDumperFlow(Collider col, GameObject self)
    {
        if (col.tag == "Player")
        {
            //Subscribe dumper Callback for a dumper spawn
            inputService.SubscribeButtonPressed(ReleaseDumper, actionClaxon);
            inputService.SubscribeButtonReleased(ReleaseDumper, actionClaxon);

            if (!isCheckDumperRunning)
            {
                StartCoroutine("CheckDumper");
                isCheckDumperRunning = true;
            }
        }

    }

    /// <summary>
    /// Entering the security trigger stops horn releases and spawning for as long as the player is
    /// inside; the current dumper stays.
    /// </summary>
    private void SecurityStopDumperFlow(Collider col, GameObject self)
    {
        if (col.tag == "Player")
        {
            inputService.UnsubscribeButtonPressed(ReleaseDumper, actionClaxon);
            inputService.UnsubscribeButtonReleased(ReleaseDumper, actionClaxon);

            // Coroutines here are started by name, so StopCoroutine with the same string can stop
            // them.
            StopCoroutine("CheckDumper");
            isCheckDumperRunning = false;
        }

    }

    private void StopDumperFlow(Collider col, GameObject self)
    {
        if (col.tag == "Player")
        {
            // Security hooks are removed and the field cleared, so the next zone entry attaches
            // its own security trigger.
            _securityZone.OnTriggerEnterObserver -= SecurityStopDumperFlow;
            _securityZone.OnTriggerExitObserver -= SecurityStartDumperFlow;
            _securityZone = null;

            //Don't consider player dynamic changes over the zone
            inputService.UnsubscribeButtonPressed(ReleaseDumper, actionClaxon);
            inputService.UnsubscribeButtonReleased(ReleaseDumper, actionClaxon);

            //Don' consider further Dumper Spawns
            StopCoroutine("CheckDumper");
            isCheckDumperRunning = false;
        }
    }

    /// <summary>
    /// Polls every 0.3 s while the dumper exists and is active. Once it is destroyed or disabled,
    /// the state is reset and a new dumper spawns. If dumper is null on entry, the loop is skipped
    /// and the spawn happens at once.
    /// </summary>
    private IEnumerator CheckDumper()
    {
        while (dumper != null && dumper.isActiveAndEnabled)
            yield return new WaitForSeconds(0.3f);

        dumper = null;
        dumperIsLeaving = false;
        // Cleared before SpawnDumper so that SpawnDumper can restart this loop to watch the dumper
        // it just made.
        isCheckDumperRunning = false;
        SpawnDumper();
        
    }

    private IEnumerator KinematicDumper()
    {
        yield return new WaitForSeconds(2); // Wait till first wheel touches ground
        
        // After the delay the body becomes kinematic with no interpolation, which holds it in
        // place while paused until ReleaseDumper undoes both.
        dumperRB = dumper.GetComponent<Rigidbody>();
        dumperRB.isKinematic = true;
        dumperRB.interpolation = RigidbodyInterpolation.None;
    }

    private void SpawnDumper()
    {
        // Uses the current zone's lane, so StartDumperFlow must have set zoneID and _currentZone
        // first.
        dumper = miningOperationsService.SpawnCargoDumper(zoneID);
        var unloadZoneContainer = dumper.GetComponentInChildren<UnloadZoneContainer>(); 
            //Get dumpers Rock Zone// Get Dumping Zone Dependencies (DUMP)

        if (_currentZone.dumperType == DumperType.Rocks)
            unloadZoneContainer._unloadZone = UnloadZone.RockDumper;

        // A dumper type other than Rocks or Sand leaves the unload zone as it was spawned.
        if (_currentZone.dumperType == DumperType.Sand)
            unloadZoneContainer._unloadZone = UnloadZone.SandDumper;

        sceneryCargoManager.SubscribeToCargoOperations(unloadZoneContainer); // Subscribe the Dumper reference to -CargoOperations-

        // Pause it till user does claxon action
        dumper.Pause();

        // The body is stored now so ReleaseDumper can use it before KinematicDumper ends its 2 s
        // wait.
        dumperRB = dumper.GetComponent<Rigidbody>();
        StartCoroutine("KinematicDumper");

        // Dumper check to spawn new dumper after the user vehicle
        
        if (!isCheckDumperRunning)
        {
            StartCoroutine("CheckDumper");
            isCheckDumperRunning = true;
        }
    }

    /// <summary>
    /// Runs on both press and release events. Trace: the horn goes down, the button reads held,
    /// hornPressed is false and the dumper is at speed 0.5, so the dumper is released and
    /// hornPressed is set. Later events while the horn is held do nothing. The release event reads
    /// the button up and clears hornPressed, ready for the next press. A speed above 1 blocks
    /// release.
    /// </summary>
    private void ReleaseDumper(InputEventData inputEventData)
    {
        if (inputService.GetButton(inputEventData.GetActionId()) && !this.hornPressed && dumper != null && dumper.CarSpeed <= 1.0f)
        {
            // Stopping KinematicDumper keeps a release during its 2 s wait from being made
            // kinematic again afterwards.
            StopCoroutine("KinematicDumper");
            dumperRB.interpolation = RigidbodyInterpolation.Interpolate;
            dumperRB.isKinematic = false;
            //Horn's behaviour
            hornPressed = true;
            
            dumper.Resume();
            dumperIsLeaving = true;

            //Unsubscribe the Dumper reference from each Unload Zone
            StartCoroutine("UnsubscribeDumper");
        }
        
        //If user is not in zone or keep pressed the buttom
        if(!inputService.GetButton(inputEventData.GetActionId()))
            hornPressed = false;
    }

    /// <summary>
    /// Waits one second after release, then removes the dumper's unload zone from cargo operations.
    /// </summary>
    private IEnumerator UnsubscribeDumper()
    {
        yield return new WaitForSeconds(1.0f);
        var unloadZoneContainer = dumper.GetComponentInChildren<UnloadZoneContainer>();
        sceneryCargoManager.UnsubscribeToCargoOperations(unloadZoneContainer);

    }

    /// <summary>
    /// On vehicle respawn, removes the security hooks, horn handling and spawn loop as leaving a
    /// zone does, but keeps the zone trigger wiring and the current dumper.
    /// </summary>
    private void OnRespawn()
    {
        if (_securityZone != null)
        {
            _securityZone.OnTriggerEnterObserver -= SecurityStopDumperFlow;
            _securityZone.OnTriggerExitObserver -= SecurityStartDumperFlow;
        }
            

        _securityZone = null;

        //Don't consider player dynamic changes over the zone
        inputService.UnsubscribeButtonPressed(ReleaseDumper, actionClaxon);
        inputService.UnsubscribeButtonReleased(ReleaseDumper, actionClaxon);

        //Don' consider further Dumper Spawns
        StopCoroutine("CheckDumper");
        isCheckDumperRunning = false;
    }

    /// <summary>
    /// Needs SubscribeCallZoneTriggers to have run, because it goes through dumperCallZones to
    /// remove the zone handlers.
    /// </summary>
    public void Dispose()
    {
        StopAllCoroutines();
        
        foreach (DumperCallZoneDescriptor zone in dumperCallZones)
        {
            RigidBodyObservable rigidBody = zone.gameObject.GetComponent<RigidBodyObservable>();
            rigidBody.OnTriggerEnterObserver -= StartDumperFlow;
            rigidBody.OnTriggerExitObserver -= StopDumperFlow;
        
            if(_securityZone!=null)
            {
                _securityZone.OnTriggerEnterObserver -= SecurityStopDumperFlow;
                _securityZone.OnTriggerExitObserver -= SecurityStartDumperFlow;
            }
            _vehicleService.OnStartSpawn -= OnRespawn;
            miningOperationsService.IsVehiclePoolReady -= SubscribeCallZoneTriggers;
        }
    }
}
