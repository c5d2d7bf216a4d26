/*
 * Holds the motorcycle's breakdowns as private serialized fields, so, unlike those of the motor
 * vehicle controller, they cannot be reached by subclasses. It uses DirtyWindshieldOnScreen for
 * dirty glass and splits brake failure into front and rear.
 */
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    public class MotorcycleBreakdownController : BaseBreakdownController
    {
        [SerializeField]
        private Puncture puncture;

        [SerializeField]
        private SuspensionFailure suspensionFailure;

        [SerializeField]
        private NoFuel noFuel;

        [SerializeField]
        private Overheating overheating;

        [SerializeField]
        private LightsFailure lightsFailure;

        [SerializeField]
        private LeftMirrorsBroken leftMirrorsBroken;

        [SerializeField]
        private RightMirrorsBroken rightMirrorsBroken;

        [SerializeField]
        private ClutchBroken clutchBroken;

        [SerializeField]
        private EngineFailure engineFailure;

        [SerializeField]
        private DirtyWindshieldOnScreen dirtyGlass;

        [SerializeField]
        private ABSFailure absFailure;

        [SerializeField]
        private ASRFailure asrFailure;

        /// <summary>
        /// FrontBrakeFailure asserts in Setup that the vehicle base is a VPTwoWheelController, so
        /// this controller must be used on such a vehicle.
        /// </summary>
        [SerializeField]
        private FrontBrakeFailure frontBrakeFailure;

        [SerializeField]
        private RearBrakeFailure rearBrakeFailure;
    }
}
