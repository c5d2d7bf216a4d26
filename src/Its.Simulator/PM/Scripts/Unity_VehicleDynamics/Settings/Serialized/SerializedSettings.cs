/*
 * A ScriptableObject asset that stores vehicle settings in public fields. It exposes stall, cargo,
 * speed limit and the asimetricDragCoefficient field through read-only properties that return the
 * stored values.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public partial class SerializedSettings : ScriptableObject, ISerializedSettings
    {
        /// <summary>
        /// Propulsion type and gearbox flag are public fields only; the interface does not expose
        /// them.
        /// </summary>
        public PropulsionType propulsionType = PropulsionType.Wheels;
        public bool hasGearbox = true;
        public Cargo.Settings cargoSettings;
        public bool canStall = true;
        public int speedlimit = 60;

        /// <summary>
        /// Returns the asimetricDragCoefficient field as stored, with no change.
        /// </summary>
        public Vector3 AsimetricDragCoefficient
        {
            get
            {
                return this.asimetricDragCoefficient;
            }
        }

        public Cargo.Settings CargoSettings
        {
            get
            {
                return this.cargoSettings;
            }
        }

        public bool CanStall
        {
            get
            {
                return this.canStall;
            }
        }

        public int SpeedLimit
        {
            get
            {
                return this.speedlimit;
            }
        }
    }
}
