/*
 * Defines the door fault, reported as Id.DoorBroken; its Break and Repair overrides only defer to
 * the base, so they just flip the flag and raise events.
 */
using TellaDor.Vehicles;
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class DoorBroken : Breakdown
    {
        public override Id Id
        {
            get
            {
                return Id.DoorBroken;
            }
        }

        public override void Repair()
        {
            base.Repair();
        }

        public override void Break()
        {
            base.Break();
        }
    }
}
