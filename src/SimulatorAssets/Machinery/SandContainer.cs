/*
 * Sand container logic for a shovel. It runs on a fixed time step instead of every frame: it
 * measures the shovel's tilt, turns it into a 0 to 1 ratio and, together with the cargo ratio and
 * whether the dig manipulator is in sand, sets the states of the throw, dig and push manipulators.
 * When pushing, the pushers fill in order, and each full pusher raises the intensity sent to the
 * sand drag. Every tick first resets the manipulators and the container to HOLD, so a state lasts
 * only until the next tick unless it is chosen again. The class also checks whether sand may be
 * unloaded in the current zones and turns percentage cargo requests into cargo amounts.
 */
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics.Specialized;
using Zenject;

public class SandContainer: CMaterialContainer {
    [Tooltip("Velocidad mínima que debe llevar la pala en el vector de dirección adecuado para que el DIGGER cave al nivel que esta seteado. " +
             "Si la velocidad es menor se empieza a aplicar un modificador para reducir el valor de cavado del diggeŕ")]
    public float minSpeedToDigg = 0.05f;

    [Tooltip("Manipulators de tipo THROWER que elevan los vértices que están delante de la pala en la misma medida que el DIGGER baja los que toca cuando está en PUSH, " +
             "consiguiendo un efecto de desplazamiento de arena.")]
    public SandManipulator[] _manipulatorsPush;

    [Tooltip("Manipulator que se encarga de elevar los vértices que hay bajo la pala cuando esta deja caer la arena.")]
    public SandManipulator _manipulatorThrow;

    [Tooltip("Manipulator que se encarga de bajar los vértices que interactuan con la pala cuando esta está cavando.")]
    public SandManipulator _manipulatorDigg;

    [Tooltip("Clase que aplica una resistencia al vehículo en función a la cantidad de arena que esté empujando.")]
    public SandDrag _sandDrag;

    [Tooltip("Vector de dirección óptimo de la pala para cavar o empujar arena.")]
    public Transform _optimumShovelDirection;
    /// <summary>
    /// Position of the shovel direction at the previous tick; SpeedBasedDiggModifier takes the
    /// difference from it to get a velocity.
    /// </summary>
    private Vector3 prevOptimumShovelDirection;
    public Vector3 angleSign;

    [Tooltip("Marca el límite superior de la pala para calcular la altura de la misma. Esta información se utiliaz para calcular la cantidad de arena que " +
             "se manipula respecto al tamaño de la pala")]
    public Transform _shovelTopRerefence;

    [Tooltip("Tiempo en segundos que pasa entre iteración e iteración. Útil para mantener el mismo funcionamiento en distintos equipos independientemente de la tasa de frames.")]
    public float timeToUpdate = 0.04f;

    [HideInInspector]
    public bool isBackArm;
    /// <summary>
    /// Index of the pusher being filled; at the next tick, pushers after it are marked closed.
    /// </summary>
    int whatPusherisWorking = 0;

    /// <summary>
    /// True on frames where the update interval has not yet passed.
    /// </summary>
    [HideInInspector]
    public bool isSleeping;
    bool isDumper;

    [Tooltip("Los valores maxInclination y minInclination son los valores límite para cavar o soltar arena. " +
            "Más allá de esos valores la pala no hace ni la una ni la otra.")]
    public float maxInclination;
    [Tooltip("Los valores maxInclination y minInclination son los valores límite para cavar o soltar arena. " +
        "Más allá de esos valores la pala no hace ni la una ni la otra.")]
    public float minInclination;
    float _inclination;
    float _inclinationRatio;

    float normalizedMinInclination;
    float normalizedMaxInclination;
    float rawInclination;
    float normalizedInclination;
    float timedUpdate;
    float elapsedUpdateTime;

    [Tooltip("Entre los valores maxInclination y minInclination setea el ratio de inclinación en que la maquina empieza a soltar arena")]
    public float _startThrowRatio = 0.5f;
    [Tooltip("Entre los valores maxInclination y minInclination setea el ratio de inclinación en que la maquina empieza a cavar arena")]
    public float _startDiggRatio = 0.65f;

    float auxInclination;
    float realAngle;
    float forwardAngle;
    int sign;

    public bool invertRatio = false;

    protected override void OnVehicleReady() {
        base.OnVehicleReady();
        tCargo = CargoType.SAND;
        // A DumperControl anywhere in the vehicle marks it as a dumper, which blocks unloading in
        // sand zones.
        isDumper = (vehicleService.MainVehicle.GetComponentInVehicle<DumperControl>() != null);

        foreach (SandManipulator pushManipulator in _manipulatorsPush)
            pushManipulator.IsPusher();
        if (_sandDrag != null)
            _sandDrag.Init(vehicleService, _manipulatorsPush.Length + 1);
    }

    /// <summary>
    /// With cargo, unloading is refused in these cases: there are no unload zones and no remote
    /// zone; any rock zone is present outside a remote zone; or the vehicle is a dumper in a sand
    /// zone. An empty container always passes.
    /// </summary>
    public override bool IsInRightZone() {
        if (_cargo > 0) {
            if (_checker._unloadZoneContainers.Count == 0 && !_checker._isInRemoteZone) {
                return false;
            } else {
                foreach (UnloadZoneContainer _unloadZoneContainer in _checker._unloadZoneContainers) {
                    if ((_unloadZoneContainer._unloadZone == UnloadZone.Rocks || _unloadZoneContainer._unloadZone == UnloadZone.RockDumper || _unloadZoneContainer._unloadZone == UnloadZone.RockLoadZone) && !_checker._isInRemoteZone) {
                        return false;
                    }
                    if (isDumper && _unloadZoneContainer._unloadZone == UnloadZone.Sand)
                        return false;

                }
                return true;
            }
        } else
            return true;
    }

    public override void SetCargoRatio(float cargoRatio) {
        // Takes a percentage: 150 clamps to 100 and gives MaxCargo, while 25 gives 0.25 times
        // MaxCargo.
        cargoRatio = Mathf.Clamp(cargoRatio, 0f, 100f);
        cargoRatio = cargoRatio / 100f;
        SetCargo(cargoRatio * _userContainer.MaxCargo);
    }

    /// <summary>
    /// Divides the shovel movement since the last tick by elapsedUpdateTime and keeps the local
    /// forward part. It maps that through MathUtils.Scale over 0.005 to minSpeedToDigg onto 0 to 1,
    /// then clamps the result to that range.
    /// </summary>
    float SpeedBasedDiggModifier() {
        Vector3 speed = (_optimumShovelDirection.position - prevOptimumShovelDirection) / elapsedUpdateTime;
        speed = _optimumShovelDirection.InverseTransformVector(speed);
        return Mathf.Clamp(MathUtils.Scale(speed.z, 0.005f, minSpeedToDigg, 0, 1), 0, 1);
    }

    protected void Update() {
        isSleeping = true;
        // Collects frame time until timeToUpdate is reached, so the logic runs at roughly the same
        // rate whatever the frame rate.
        timedUpdate += Time.deltaTime;
        if (timedUpdate >= timeToUpdate) {
            isSleeping = false;

            if (_manipulatorThrow != null)
                _manipulatorThrow._containerState = TContainerState.HOLD;
            if (_manipulatorDigg != null)
                _manipulatorDigg._containerState = TContainerState.HOLD;
            // Pushers up to and including whatPusherisWorking stay open; later ones are closed.
            for (int i = 0; i < _manipulatorsPush.Length; i++) {
                if (i > whatPusherisWorking)
                    _manipulatorsPush[i].closedPusher = true;
                else
                    _manipulatorsPush[i].closedPusher = false;
                _manipulatorsPush[i].SetContainerState(TContainerState.HOLD);
            }
            _containerState = TContainerState.HOLD;
            // Saves the length of this tick before the reset; SpeedBasedDiggModifier divides by
            // it.
            elapsedUpdateTime = timedUpdate;
            timedUpdate = 0;
            int drags = 0;

            // The C key fills the container and the V key empties it.
            if (Input.GetKeyDown(KeyCode.C)) {
                SetCargoRatio(100.0f);
            }
            if (Input.GetKeyDown(KeyCode.V)) {
                SetCargoRatio(0.0f);
            }
            // Shifts the tilt range so that minInclination maps to 0. For example, min 20 and max
            // 80 give a span of 60.
            normalizedMaxInclination = maxInclination;
            normalizedMaxInclination += -minInclination;
            normalizedMinInclination = 0;
            // Vector3.Angle has no sign, so the sign comes from the x component of the cross
            // product.
            sign = Vector3.Cross(angleSign, transform.up).x > 0 ? -1 : 1;
            rawInclination = sign * Vector3.Angle(Vector3.down, transform.forward);
            normalizedInclination = rawInclination - minInclination;

            // With min 20, max 80 and a raw tilt of 50, the ratio is 30/60 = 0.5; a raw tilt of 10
            // goes negative and clamps to 0.
            _inclinationRatio = normalizedInclination / normalizedMaxInclination;
            _inclinationRatio = (invertRatio ? 1 - _inclinationRatio : _inclinationRatio);
            _inclinationRatio = (_inclinationRatio < 0f ? 0f : _inclinationRatio);
            _inclinationRatio = (_inclinationRatio > 1f ? 1f : _inclinationRatio);

            // Out of sand, only throwing is possible. It throws when the ratio is 0, or when the
            // cargo is above the ratio while the ratio is below _startThrowRatio. For example,
            // cargo 0.6 with ratio 0.4 and a start of 0.5 throws.
            if (!IsInShortSand()) {
                if (_manipulatorThrow != null && GetCargoRatio > 0) {
                    if (_inclinationRatio == 0 || GetCargoRatio > _inclinationRatio && _inclinationRatio < _startThrowRatio) {
                        _manipulatorThrow._containerState = TContainerState.THROW;
                        _containerState = TContainerState.THROW;
                    }
                }
            } else {
                if (_manipulatorDigg != null) {
                    // Reads as: the cargo is not full, the tilt is at least _startDiggRatio, and
                    // either the cargo is below that start or at most 0.1 above the tilt; a ratio
                    // of 1 also digs. With a start of 0.65 and a ratio of 0.7, cargo 0.75 digs and
                    // cargo 0.85 pushes.
                    if (GetCargoRatio < 1 && _inclinationRatio >= _startDiggRatio && ((GetCargoRatio < _startDiggRatio) || (GetCargoRatio <= _inclinationRatio + 0.1f)) || _inclinationRatio == 1) {
                        _manipulatorDigg._containerState = TContainerState.DIGG;
                        _containerState = TContainerState.DIGG;
                        _manipulatorDigg.SpeedBasedMod = SpeedBasedDiggModifier();

                    } else {
                        _manipulatorDigg._containerState = TContainerState.PUSH;
                        _manipulatorDigg.SpeedBasedMod = SpeedBasedDiggModifier();
                        // Adds the first drag level once the first pusher's fill reaches the sand
                        // drag threshold.
                        if (_sandDrag != null)
                            if (_manipulatorsPush[0].ManipulatorFillRatio >= _sandDrag.pushedSandRatioToStartWorking)
                                drags = 1;
                        if (_manipulatorDigg._containerState == TContainerState.PUSH) {
                            // Walks the pushers in order: the first one that is not full is set to
                            // THROW and becomes the working pusher. Each full pusher adds a drag
                            // level, and reaching maxIntensity puts the dig manipulator on HOLD,
                            // which also skips SetAuxPushModifier for the pushers after it.
                            for (int i = 0; i < _manipulatorsPush.Length; i++) {
                                if (_manipulatorDigg._containerState == TContainerState.PUSH)
                                    SetAuxPushModifier(_manipulatorsPush[i]);
                                if (_manipulatorsPush[i].ManipulatorFillRatio < 1) {
                                    _manipulatorsPush[i].SetContainerState(TContainerState.THROW);
                                    whatPusherisWorking = i;
                                    break;
                                } else {
                                    drags++;
                                    if (_sandDrag != null && drags == _sandDrag.maxIntensity)
                                        _manipulatorDigg._containerState = TContainerState.HOLD;
                                }
                            }
                        }
                    }
                }
            }
            // When the shovel is not pushing, drags stays 0, which passes zero intensity to the
            // drag.
            if (_sandDrag != null)
                _sandDrag.SetDragIntensity(drags);
            // Stored after SpeedBasedDiggModifier has used the old value, ready for the next tick.
            if (_optimumShovelDirection != null)
                prevOptimumShovelDirection = _optimumShovelDirection.position;

        }
    }
    public void SetAuxPushModifier(SandManipulator pushManipulator) {
        // Links a pusher's fill level modifier to how full the dig manipulator is.
        pushManipulator.pushManipulatorFillLevelModifier = _manipulatorDigg.ManipulatorFillRatio;
    }

    public bool IsInShortSand() {
        // Without a dig manipulator this returns false, so Update only ever takes the throw
        // branch.
        return (ObjectUtil.IsNotNull(_manipulatorDigg)) ? _manipulatorDigg.IsInSand : false;
    }

    public Vector3 ShovelFloor() {
        // Needs _manipulatorDigg to be assigned.
        return _manipulatorDigg._floorRef.position;
    }
}
