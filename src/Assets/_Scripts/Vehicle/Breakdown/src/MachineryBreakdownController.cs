/*
 * Holds the breakdowns that machinery can suffer as protected fields marked SerializeField, so
 * Unity stores each one and its settings with the component and shows them in the Inspector. It
 * adds no behavior of its own.
 */
using UnityEngine;
using TellaDor.Vehicles;
using TellaDor.Services.Network.Messages;
using TellaDor.Services;
using Zenject;
using RenderHeads.Media.AVProVideo;
using TellaDor.Reflection;


namespace VehicleDynamics.Breakdown
{
    public class MachineryBreakdownController : BaseBreakdownController
    {
        [SerializeField]
        protected Overheating overheating;
        [SerializeField]
        protected NoFuel noFuel;
        [SerializeField]
        protected RightMirrorsBroken rightMirrorsBroken;
        [SerializeField]
        protected LeftMirrorsBroken leftMirrorsBroken;
        [SerializeField]
        protected GlassBroken glassBroken;
        [SerializeField]
        protected DirtyGlass dirtyGlass;
        [SerializeField]
        protected EngineFailure engineFailure;
    }
}
