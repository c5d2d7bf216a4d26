/*
 * Base for controls whose value is a normalized quantity mapped onto a min..max range. A derived
 * class supplies CalculateNormalizedValue and calls Update. Update stores the normalized value and
 * then derives RawValue from it.
 */
using UnityEngine;

/// <summary>
/// Represent a base class to control which has a normalized min max
/// </summary>
public abstract class NormalizedControl {
    public float NormalizedValue {get; protected set;}
    public float RawValue {get; protected set;}

    public float min;
    public float max;

    public virtual void Init()
    {}

    protected void Update()
    {
        float value = CalculateNormalizedValue();
        SetNormalizedValue( value );
    }

    private void SetNormalizedValue( float newNormalizedValue )
    {
        NormalizedValue = newNormalizedValue;
        RawValue = CalculateRawValue();
    }

    private float CalculateRawValue()
    {
        // Mathf.Lerp clamps its t. With min 10 and max 20, a normalized 0.5 gives 15 and 1.5 gives
        // 20.
        return  Mathf.Lerp(min, max, NormalizedValue);
    }

    protected abstract float CalculateNormalizedValue();


    /// <summary>
    /// Restores the 0..1 range and zeroes both values. ResetValues below keeps min and max.
    /// </summary>
    public void Reset()
    {
        min = 0f;
        max = 1f;

        NormalizedValue = 0f;
        RawValue = 0f;
    }

    public void ResetValues()
    {
        NormalizedValue = 0f;
        RawValue = 0f;
    }

}
