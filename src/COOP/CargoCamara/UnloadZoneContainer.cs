/*
 * Holds the cargo of one unload zone and reports each change through OnCargoVariationInZone. Start
 * sets the capacity by zone kind, AddCargo accepts only cargo that matches the zone, and the
 * SetCargo override raises the event.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class UnloadZoneContainer : CCargoContainer
{
    [FormerlySerializedAs("MaxCargo")]
    [Tooltip ("Este parametro solo aplica a los camiones dumper de descarga")]
    public float zoneCargo = 100;
    public UnloadZone _unloadZone;
    [Tooltip("Este parametro solo aplica a los camiones dumper de descarga")]
    public bool canBeLoadedWhenFull = false;




    public delegate void CargoVariationInZone(float addedCargo, UnloadZone Zone);
    /// <summary>
    /// Evento llamado cuando se varia la cantidad de carga en la zona de descarga.
    /// </summary>
    public event CargoVariationInZone OnCargoVariationInZone = (a, b) => { };

    private void Start()
    {
        // Dumper, None and Rocks zones are capped at zoneCargo; every other zone gets unlimited
        // capacity and cannot report loads when full.
        if (_unloadZone == UnloadZone.SandDumper || _unloadZone == UnloadZone.RockDumper || _unloadZone == UnloadZone.None || _unloadZone == UnloadZone.Rocks)
            maxCargo = zoneCargo;
        else
        {
            maxCargo = float.PositiveInfinity;
            canBeLoadedWhenFull = false;
        }

      
    }

    private float ToTons(float value)
    {
        return value / 1000f;
    }

    private float _addedCargo;

    public float AddCargo(float addCargo, CargoType tCargo)
    {
        // Kept so SetCargo can report the attempted amount when a full zone leaves the cargo
        // unchanged.
        _addedCargo = addCargo;
        if (tCargo == CargoType.SAND && isSandZone())
        { 
            SetCargo(addCargo + _cargo);
        }
        if (tCargo == CargoType.ROCK && isRockZone())
        {
            SetCargo(addCargo + _cargo);
        }
        // A crusher takes any cargo type.
        if (_unloadZone == UnloadZone.Crusher)
            SetCargo(addCargo + _cargo);
        return _cargo;
    }

    bool isSandZone()
    {
        return (_unloadZone == UnloadZone.SandDumper || _unloadZone == UnloadZone.Sand);
    }
    bool isRockZone()
    {
        return (_unloadZone == UnloadZone.RockDumper || _unloadZone == UnloadZone.Rocks);
    }


    public override void SetCargo(float newCargo)
    {
        base.SetCargo(newCargo);

        if (_prevCargo != _cargo)
        {
            // The change is divided by 1000 for the event, so a rise from 500 to 1500 reports 1.
            float cargoInTons = ToTons(_cargo - _prevCargo);
            OnCargoVariationInZone(cargoInTons, _unloadZone);
        }
        else if (canBeLoadedWhenFull)
        {
            float cargoInTons = ToTons(_addedCargo);
            OnCargoVariationInZone(cargoInTons, _unloadZone);
        }

    }

    private void OnDisable()
    {
        // Disabling empties the zone, which reports the removed amount as a negative value.
        SetCargo(0);
    }

}
