using UnityEngine;

// The project's animator helper for replayed animators: parameters set on an animator that lacks them (a traffic
// vehicle's or a track's controller without that parameter) must not flood the log.
public static class AnimatorUtils
{
    public static void InitAnimatorWithoutWarnings(Animator animator)
    {
        if (animator == null)
            return;
        animator.logWarnings = false;
    }
}
