using TellaDor.Services.Passengers;
using UnityEngine;

// Replay of a passenger's animation: the animator parameters the passengers' animation controller drives.
namespace TellaDor.Services.Replay
{
    internal static class ReplayPassengerAnimation
    {
        internal static readonly ReplayAnimatorValue[] Values =
        {
            new ReplayAnimatorValue("Speed", ReplayAnimatorValueKind.Float),
            new ReplayAnimatorValue("WalkType", ReplayAnimatorValueKind.Int),
            new ReplayAnimatorValue("Sitting", ReplayAnimatorValueKind.Bool),
            new ReplayAnimatorValue("Grabbing", ReplayAnimatorValueKind.Bool),
            new ReplayAnimatorValue("Pointing", ReplayAnimatorValueKind.Bool),
            new ReplayAnimatorValue("AscendingStairs", ReplayAnimatorValueKind.Bool),
            new ReplayAnimatorValue("Handicap", ReplayAnimatorValueKind.Bool)
        };
    }

    public class ReplayPassengerAnimationRecorder : ReplayAnimatorValuesRecorder
    {
        public override RecorderID ID => RecorderID.ANIMATION_ON_STAGE_PASSENGER;
        protected override ReplayAnimatorValue[] Values => ReplayPassengerAnimation.Values;

        protected override Animator FindAnimator()
        {
            return GetComponentInChildren<Animator>(true);
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<Passenger>()) && ObjectUtil.IsNotNull(GetComponentInChildren<Animator>(true));
        }
    }

    public class ReplayPassengerAnimationPlayer : ReplayAnimatorValuesPlayer
    {
        protected override ReplayAnimatorValue[] Values => ReplayPassengerAnimation.Values;

        protected override Animator FindAnimator()
        {
            return GetComponentInChildren<Animator>(true);
        }
    }
}
