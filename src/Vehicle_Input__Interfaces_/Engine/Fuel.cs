/*
 * Asset holding a fuel's density, air-fuel ratio and CO2 factor, which the fuel tank calculations
 * read.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public class Fuel : ScriptableObject
    {
        [SerializeField] private float density;
        public float Density { get => density; }

        [SerializeField] private float airFuelRatio;
        public float AirFuelRatio { get => airFuelRatio; }

        [SerializeField] private float co2;
        public float Co2 { get => co2; }
    }
}
