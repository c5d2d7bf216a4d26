/*
 * Holds the breakdowns a motor vehicle can be given, from tires, brakes and engine to lights,
 * mirrors, doors and driver aids, as serialized fields that are configured in the Inspector. The
 * fields are protected so that subclasses such as SnowRemovalVehicleBreakdownController inherit
 * the whole set and only add their own faults.
 */
using TellaDor.Reflection;
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    public class MotorVehicleBreakdownController : BaseBreakdownController
    {
        [SerializeField]
        protected Puncture puncture;

        [SerializeField]
        protected LeftTireBlast leftTireBlast;

        [SerializeField]
        protected BrakeFailure brakeFailure;

        [SerializeField]
        protected GlassBroken glassBroken;

        /// <summary>
        /// FifthWheelBroken sets its own enabled flag to false in Setup when the user vehicle is
        /// not a MotorVehicle, so this entry can end up disabled.
        /// </summary>
        [SerializeField]
        protected FifthWheelBroken fifthWheelBroken;

        [SerializeField]
        protected Overheating overheating;

        [SerializeField]
        protected EngineFailure engineFailure;

        [SerializeField]
        protected NoFuel noFuel;

        [SerializeField]
        protected WheelMisalignment wheelMisalignment;

        [SerializeField]
        protected SuspensionFailure suspensionFailure;

        [SerializeField]
        protected LightsFailure lightsFailure;

        [SerializeField]
        protected RightMirrorsBroken rightMirrorsBroken;

        [SerializeField]
        protected LeftMirrorsBroken leftMirrorsBroken;

        [SerializeField]
        protected ClutchBroken clutchBroken;

        [SerializeField]
        protected SteeringBroken steeringBroken;

        [SerializeField]
        protected DoorBroken doorBroken;

        [SerializeField]
        protected DirtyGlass dirtyGlass;

        [SerializeField]
        protected ASRFailure asrFailure;

        [SerializeField]
        protected ABSFailure absFailure;

        [SerializeField]
        protected ESPFailure espFailure;
    }
}
