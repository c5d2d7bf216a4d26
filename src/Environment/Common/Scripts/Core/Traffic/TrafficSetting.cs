/*
 * Asset, created from the asset menu, that pairs traffic vehicle ids with integer spawn
 * proportions.
 */
using System.Collections.Generic;
using UnityEngine;
using TellaDor.Services.SceneryService;

/*
 * Traffic settings contains a list of vehicle ids with their spawn proportions.
 */
[CreateAssetMenu(fileName = "TrafficSetting.asset", menuName = "Traffic Setting", order = 2000)]
[System.Serializable]
public class TrafficSetting : ScenerySetting
{

    /// <summary>
    /// The getter returns the list itself, so callers can change its contents.
    /// </summary>
    public List<AIVehicleProportion> VehiclesIds { get => _vehiclesIds; }

    [SerializeField]
    private List<AIVehicleProportion> _vehiclesIds = new List<AIVehicleProportion>();

    [System.Serializable]
    public class AIVehicleProportion
    {
        public VehicleFactory.TrafficVehicleInfo.Id Id;
        /// <summary>
        /// Range bounds each entry to 0–100 in the inspector only; nothing here checks the total
        /// across entries.
        /// </summary>
        [Tooltip("La suma de las proporciones no debe superar 100"), Range(0, 100)]
        public int Proportion;
    }

}
