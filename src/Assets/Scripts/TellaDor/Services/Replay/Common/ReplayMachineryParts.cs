using System.Collections.Generic;
using UnityEngine;

// Replay of moving parts: a snowplow's blade angles (lift and tilt), its hydraulic cylinders, and a vehicle's ramp.
namespace TellaDor.Services.Replay
{
    internal static class ReplayMachineryParts
    {
        internal static List<Transform> BladeAngles(GameObject go)
        {
            List<Transform> parts = new List<Transform>();
            MachineryBladeDescriptor descriptor = go.GetComponent<MachineryBladeDescriptor>();
            if (ObjectUtil.IsNull(descriptor))
                return parts;
            if (descriptor.liftAngle != null) parts.Add(descriptor.liftAngle);
            if (descriptor.tiltAngle != null) parts.Add(descriptor.tiltAngle);
            return parts;
        }

        internal static List<Transform> BladeCylinders(GameObject go)
        {
            List<Transform> parts = new List<Transform>();
            MachineryBladeDescriptor descriptor = go.GetComponent<MachineryBladeDescriptor>();
            if (ObjectUtil.IsNull(descriptor))
                return parts;
            AddCylinder(parts, descriptor.liftCylinder);
            AddCylinder(parts, descriptor.tiltCylinder);
            return parts;
        }

        private static void AddCylinder(List<Transform> parts, MachineryDescriptor.Cylinder cylinder)
        {
            if (cylinder == null)
                return;
            if (cylinder.axis != null) parts.Add(cylinder.axis);
            if (cylinder.piston != null) parts.Add(cylinder.piston);
            if (cylinder.link != null) parts.Add(cylinder.link);
        }

        internal static List<Transform> Ramp(GameObject go)
        {
            List<Transform> parts = new List<Transform>();
            RampDescriptor descriptor = go.GetComponent<RampDescriptor>();
            if (ObjectUtil.IsNotNull(descriptor) && descriptor.ramp != null)
                parts.Add(descriptor.ramp);
            return parts;
        }
    }

    public class ReplaySnowplowBladesRecorder : ReplayTransformsRecorder
    {
        public override RecorderID ID => RecorderID.SNOWPLOW_BLADES;
        protected override List<Transform> Parts() { return ReplayMachineryParts.BladeAngles(gameObject); }
        public override bool ShouldAddRecorder() { return ReplayMachineryParts.BladeAngles(gameObject).Count > 0; }
    }

    public class ReplaySnowplowBladesPlayer : ReplayTransformsPlayer
    {
        protected override List<Transform> Parts() { return ReplayMachineryParts.BladeAngles(gameObject); }
    }

    public class ReplaySnowPlowRecorder : ReplayTransformsRecorder
    {
        public override RecorderID ID => RecorderID.SNOWPLOW;
        protected override List<Transform> Parts() { return ReplayMachineryParts.BladeCylinders(gameObject); }
        public override bool ShouldAddRecorder() { return ReplayMachineryParts.BladeCylinders(gameObject).Count > 0; }
    }

    public class ReplaySnowPlowPlayer : ReplayTransformsPlayer
    {
        protected override List<Transform> Parts() { return ReplayMachineryParts.BladeCylinders(gameObject); }
    }

    public class ReplayRampRecorder : ReplayTransformsRecorder
    {
        public override RecorderID ID => RecorderID.RAMP;
        protected override List<Transform> Parts() { return ReplayMachineryParts.Ramp(gameObject); }
        public override bool ShouldAddRecorder() { return ReplayMachineryParts.Ramp(gameObject).Count > 0; }
    }

    public class ReplayRampPlayer : ReplayTransformsPlayer
    {
        protected override List<Transform> Parts() { return ReplayMachineryParts.Ramp(gameObject); }
    }
}
