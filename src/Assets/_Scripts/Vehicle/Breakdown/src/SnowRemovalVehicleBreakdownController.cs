/*
 * Adds a snow plow hydraulic failure to the inherited motor vehicle breakdowns.
 */
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    public class SnowRemovalVehicleBreakdownController : MotorVehicleBreakdownController
    {
        [SerializeField]
        private SnowPlowHydraulicFailure hydraulicFailure;
    }
}
