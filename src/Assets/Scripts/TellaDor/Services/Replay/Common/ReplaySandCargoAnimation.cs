using UnityEngine;

// Replay of the sand shown in a bucket: the "Cargo" parameter of the sand animator (VisualCargoRepresentation
// tweens it).
namespace TellaDor.Services.Replay
{
    internal static class ReplaySandCargoAnimation
    {
        internal static readonly ReplayAnimatorValue[] Values =
        {
            new ReplayAnimatorValue("Cargo", ReplayAnimatorValueKind.Float)
        };

        internal static Animator FindAnimator(GameObject go)
        {
            SandCargoDescriptor descriptor = go.GetComponent<SandCargoDescriptor>();
            return ObjectUtil.IsNull(descriptor) ? null : descriptor.SandAnimator;
        }
    }

    public class ReplaySandCargoAnimationRecorder : ReplayAnimatorValuesRecorder
    {
        public override RecorderID ID => RecorderID.SAND_CARGO_ANIMATION;
        protected override ReplayAnimatorValue[] Values => ReplaySandCargoAnimation.Values;

        protected override Animator FindAnimator()
        {
            return ReplaySandCargoAnimation.FindAnimator(gameObject);
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(ReplaySandCargoAnimation.FindAnimator(gameObject));
        }
    }

    public class ReplaySandCargoAnimationPlayer : ReplayAnimatorValuesPlayer
    {
        protected override ReplayAnimatorValue[] Values => ReplaySandCargoAnimation.Values;

        protected override Animator FindAnimator()
        {
            return ReplaySandCargoAnimation.FindAnimator(gameObject);
        }
    }
}
