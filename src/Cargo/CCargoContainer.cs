using UnityEngine;

public class CCargoContainer : MonoBehaviour
{
    // Ideal valores para cada elemento
    protected float                 maxCargo = 100.0f;
    [System.NonSerialized]
    public float                    _minCargo = 0.0f;

    // Valores modificables de cada tipo (clases Thermal y UserCargoContainer)
    protected float                 _cargo = 0.0f;

    // Para realizar control de eventos en el componente UserCargoContainer
    protected float                 _prevCargo = 0.0f;
    protected float                 _prevRatio = 0.0f;
    [System.NonSerialized]
    public float                    _ratio = 0.0f;

    #region (TRANSFORMATION_SECTION)
    public float GetCargo() { return _cargo; }

    public virtual float MaxCargo
    {
        get { return maxCargo; }
    }
    
    public virtual void SetCargo(float newCargo)
    {
        // Control de flujo de valores
        _prevCargo = _cargo;
        _cargo = newCargo;

        _cargo = _cargo > MaxCargo ? MaxCargo : _cargo;
        _cargo = _cargo < _minCargo ? _minCargo : _cargo;

        _prevRatio = _ratio;
        _ratio = _cargo / MaxCargo;
    }
    
    public float AddCargo(float addCargo)
    {
        SetCargo(addCargo + _cargo);
        return _cargo;
    }

    public float GetCargoRatio { get { return _ratio; } }
    #endregion
}
