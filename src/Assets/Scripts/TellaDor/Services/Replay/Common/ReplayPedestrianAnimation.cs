using UnityEngine;

// Replay of a pedestrian's walk: the animator parameters its network sync also mirrors (PedestrianAnimationSync).
namespace TellaDor.Services.Replay
{
    internal static class ReplayPedestrianAnimation
    {
        internal static readonly ReplayAnimatorValue[] Values =
        {
            new ReplayAnimatorValue("Speed", ReplayAnimatorValueKind.Float),
            new ReplayAnimatorValue("AngularSpeed", ReplayAnimatorValueKind.Float),
            new ReplayAnimatorValue("Direction", ReplayAnimatorValueKind.Float)
        };
    }

    public class ReplayPedestrianAnimationRecorder : ReplayAnimatorValuesRecorder
    {
        public override RecorderID ID => RecorderID.ANIMATION_ON_STAGE_PEDESTRIAN;
        protected override ReplayAnimatorValue[] Values => ReplayPedestrianAnimation.Values;

        protected override Animator FindAnimator()
        {
            return GetComponentInChildren<Animator>();
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<JALTALORTrafficPedestrianGraphicsDescriptor>())
                && ObjectUtil.IsNotNull(GetComponentInChildren<Animator>());
        }
    }

    public class ReplayPedestrianAnimationPlayer : ReplayAnimatorValuesPlayer
    {
        protected override ReplayAnimatorValue[] Values => ReplayPedestrianAnimation.Values;

        protected override Animator FindAnimator()
        {
            return GetComponentInChildren<Animator>();
        }
    }
}
