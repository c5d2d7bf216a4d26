/*
 * Rock cargo container. It sets its type to ROCK once the vehicle is ready, decides whether the
 * current zone accepts rock, and switches between HOLD and THROW from the body's pitch. SetCargo
 * applies only the minimum clamp, updates the ratio against the user container's maximum, and
 * passes the old and new amounts to UpdateUnloadZone.
 */
using UnityEngine;
using VehicleDynamics;

public class RockContainer: CMaterialContainer {


    protected override void OnVehicleReady() {
        base.OnVehicleReady();
        tCargo = CargoType.ROCK;
    }

    private float _maxRotationToHold = 340f;

    private float _minRotationToHold = 180f;

    public RigidBodyManipulator _rigidbodyManipulator;

    public override bool IsInRightZone() {
        // An empty container is always in the right zone. A loaded one is wrong when no unload
        // zone is detected and it is not in a remote zone. It is also wrong when any detected zone
        // is a sand type outside a remote zone: loaded over SandDumper and not remote returns
        // false.
        if (_cargo > 0) {
            if (_checker._unloadZoneContainers.Count == 0 && !_checker._isInRemoteZone) {
                return false;
            } else {
                foreach (UnloadZoneContainer _unloadZoneContainer in _checker._unloadZoneContainers) {
                    if ((_unloadZoneContainer._unloadZone == UnloadZone.Sand || _unloadZoneContainer._unloadZone == UnloadZone.SandDumper || _unloadZoneContainer._unloadZone == UnloadZone.SandLoadZone) && !_checker._isInRemoteZone) {
                        return false;
                    }
                }
                return true;
            }
        } else
            return true;
    }

    public override void SetCargo(float newCargo) {
        float auxMaxCargo = GetMaxCargo();

        _prevCargo = _cargo;
        _cargo = newCargo;
        _cargo = (_cargo < _minCargo ? _minCargo : _cargo);

        _prevRatio = _ratio;
        _ratio = _cargo / _userContainer.MaxCargo;

        UpdateUnloadZone(_prevCargo, _cargo);
    }

    public override void SetCargoRatio(float cargoRatio) {
        cargoRatio = 0f;
        cargoRatio = cargoRatio / 100f;
        SetCargo(cargoRatio * _userContainer.MaxCargo);
    }

    public void RigidbodyOperations(Rigidbody auxRB) {
        if (_checker._isInRemoteZone && !_checker._arePhysicsActivated)
            auxRB.gameObject.SetActive(false);
    }



    void Update() {
        _containerState = TContainerState.HOLD;
        // eulerAngles.x lies in 0–360, so HOLD covers only pitches strictly between 180 and 340:
        // 250 holds, while 350 or 90 throws.
        if (this.transform.eulerAngles.x >= _maxRotationToHold || this.transform.eulerAngles.x <= _minRotationToHold)
            _containerState = TContainerState.THROW;
    }
}
