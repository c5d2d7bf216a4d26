/*
 * Unity property attribute storing fixed minimum and maximum limits plus an isMinMaxInverted flag,
 * which the two-argument constructor leaves false; only the flag can still change after
 * construction.
 */
using UnityEngine;

public class Vector2RangeAttribute : PropertyAttribute
{
    public readonly float minLimit;
    public readonly float maxLimit;
    public bool isMinMaxInverted;
    
    public Vector2RangeAttribute (float minLimit, float maxLimit) {
        this.minLimit = minLimit;
        this.maxLimit = maxLimit;
        this.isMinMaxInverted = false;
    }
    
    public Vector2RangeAttribute (float minLimit, float maxLimit,bool isMinMaxInverted) {
        this.minLimit = minLimit;
        this.maxLimit = maxLimit;
        this.isMinMaxInverted = isMinMaxInverted;
    }
}
