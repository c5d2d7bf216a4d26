/*
 * Defines the engine fault, reported as Id.EngineFailure, with no vehicle change beyond the
 * inherited flag and events.
 */
using TellaDor.Vehicles;
using UnityEngine;
using VehiclePhysics;
using Zenject;
using TellaDor.Services;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class EngineFailure : Breakdown
    {
        public override Id Id
        {
            get
            {
                return Id.EngineFailure;
            }
        }
    }
}
