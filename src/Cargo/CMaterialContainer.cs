/*
 * Cargo container tied to a parent UserCargoContainer. It stays disabled until the vehicle is
 * ready, then finds that parent and zeroes its cargo on each completed spawn. SetCargo recomputes
 * the cap from the parent's free room, clamps through the base class, rescales the ratio to the
 * parent's capacity, raises events and passes the change on to unload zones.
 */
using UnityEngine;
using VehicleDynamics;

public class CMaterialContainer : CCargoContainer
{
    [System.NonSerialized]
    public TContainerState          _containerState;
    protected IVehicleService       vehicleService;
    
    [SerializeField]
    protected UnloadZoneChecker     _checker;
    protected UserCargoContainer    _userContainer;
    [System.NonSerialized]
    public CargoType                   tCargo;
    

    // Valor al cual se modifica el contenedor correspondiente --> Para actualizar HUD
    #region (EVENTS)
    public delegate void            CargoVariation(float previousCargo, float newCargo, CargoType tcargo);
    public event CargoVariation     OnCargoVariation = (a, b, c) => { };
    public event CargoVariation     OnRatioVariation = (a, b, c) => { };
    #endregion

    #region (INIT_SECTION)
    [Zenject.Inject]
    void Init(IVehicleService vehicleService)
    {
        this.vehicleService = vehicleService;
        this.enabled = false;

        vehicleService.SubscribeVehicleReady(OnVehicleReady);
    }
    #endregion

    #region (VIRTUAL_FUNCTIONS)
    public virtual bool IsInRightZone() => false;
    #endregion

    #region (FUNCTIONAL_FUNCTIONS)
    public bool IsUnloading()
    {
        // Compares first and then stores the current value, so a repeat call with no cargo change
        // in between returns false.
        bool result = _cargo < _prevCargo;
        _prevCargo = _cargo;

        return result;
    }
    #endregion

    #region (OVERRIDE_FUNCTIONS)
    protected virtual void OnVehicleReady()
    {
        // Searches inactive objects and this GameObject too; if none is found, indexing the empty
        // array throws.
        _userContainer = GetComponentsInParent<UserCargoContainer>(true)[0]; // Se comprueba _userContainer en COperators

        this.enabled = true;

        vehicleService.OnCompletedSpawn += OnRespawn;
    }

    // As it is made when cargo changes, let it there
    protected void UpdateUnloadZone(float a, float b)
    {
        if (ObjectUtil.IsNotNull(_checker._unloadZoneContainers))
        {
            foreach (UnloadZoneContainer unloadZoneContainer in _checker._unloadZoneContainers)
                unloadZoneContainer.AddCargo((a - b) * _userContainer.cargoMultiplier, tCargo);
        }

        if(_checker._isInRemoteZone && ObjectUtil.IsNotNull(_checker.remoteUnloadZone))
            _checker.remoteUnloadZone.AddRemoteCargo(a - b, tCargo);
    }

    public float GetMaxCargo()
    {
        // Cap is the parent's remaining room plus what this holds, e.g. 40 left and 10 held gives
        // 50.
        maxCargo = _userContainer.LeftCargo() + GetCargo();
        return MaxCargo;
    }
    
    private void OnRespawn()
    {
        if(this._userContainer!=null)
            SetCargo(0f);
    }

    #endregion

    #region (TRANSFORMATION_SECTION)
    public override void SetCargo(float newCargo)
    {
        // Must run before the base clamp so the clamp uses the current cap.
        GetMaxCargo();

        base.SetCargo(newCargo);

    // Actualizamos carga
        _ratio = _cargo / _userContainer.MaxCargo;

        // Exact comparison after clamping, so a set that lands on the same value raises no events.
        if (_prevCargo != _cargo)
        {
            OnCargoVariation(_prevCargo, _cargo, tCargo);
            OnRatioVariation(_prevRatio, _ratio, tCargo);
        }

        UpdateUnloadZone(_prevCargo, _cargo);

    }

    public virtual void SetCargoRatio(float cargoRatio)
    {

    }
    #endregion





    private void OnDestroy()
    {
        vehicleService.OnCompletedSpawn -= OnRespawn;
    }
}
