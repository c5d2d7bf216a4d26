/*
 * Unity property attribute holding either one shared min/max pair or three per-axis limits,
 * depending on the constructor used; hasIndividualRanges records which form was chosen, and the
 * fields of the other form stay at zero.
 */
using UnityEngine;

public class Vector3RangeAttribute : PropertyAttribute
{
    public readonly float minLimit;
    public readonly float maxLimit;
    public readonly float xLimit;
    public readonly float yLimit;
    public readonly float zLimit;
    public readonly bool hasIndividualRanges;
    
    public Vector3RangeAttribute (float minLimit, float maxLimit) {
        this.minLimit = minLimit;
        this.maxLimit = maxLimit;
        this.hasIndividualRanges = false;
    }
    
    public Vector3RangeAttribute (float xLimit, float yLimit, float zLimit) {
        this.xLimit = xLimit;
        this.yLimit = yLimit;
        this.zLimit = zLimit;
        this.hasIndividualRanges = true;
    }
}
