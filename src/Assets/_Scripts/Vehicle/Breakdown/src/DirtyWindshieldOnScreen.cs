/*
 * Defines a fault reported as Id.DiryGlass that changes nothing on the vehicle; Break and Repair
 * only flip the inherited flag and raise the base events.
 */
using TellaDor.Vehicles;
using TellaDor.Common;
using TellaDor.Services.Network.Messages;
using TellaDor.Services;
using TellaDor.Services.BalloonsManager;
using Zenject;
using TellaDor.Services.TimerManagers;
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class DirtyWindshieldOnScreen : Breakdown
    {
       
        public override Id Id
        {
            get
            {
                return Id.DiryGlass;
            }
        }
    }
}
