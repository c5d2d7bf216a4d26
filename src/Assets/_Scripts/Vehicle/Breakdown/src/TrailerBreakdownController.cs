/*
 * Gives a trailer a single serialized breakdown, the broken door.
 */
using TellaDor.Reflection;
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    public class TrailerBreakdownController : BaseBreakdownController
    {
        [SerializeField]
        private DoorBroken doorBroken;
    }
}
