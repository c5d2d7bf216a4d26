/*
 * Solve points this back hitch's tracker at the front descriptor's hitch transform.
 */
using UnityEngine.Assertions;

public class BackHitchDescriptor : HitchDescriptor
{
    public DirectTransformTracking hitchTracking;

    public void Solve(HitchDescriptor front)
    {
        Assert.IsNotNull(front);
        hitchTracking.target = front.hitch;
    }
}
