/*
 * Integrates an input into a value clamped to [0,1] at a fixed rate. Delta then reports the raw
 * change per second over each Update call.
 */
using UnityEngine;

/// <summary>
/// Control class to be applied a input, has a rate to increase or decrease
/// </summary>
[System.Serializable]
public class InputControl : NormalizedControl {

    public float start;
    public float rate;

    private float input;
    private float dt;
    private float lastValue;

    public float Delta { get; protected set; }

    public override void Init()
    {
        NormalizedValue = start;
    }

    public void Update( float input, float dt)
    {
        this.input = input;
        this.dt = dt;

        lastValue = RawValue;

        Update();

        // A dt of zero yields a Delta of 0 instead of a division by zero.
        Delta = dt != 0f ? ( RawValue - lastValue ) / dt : 0f;
    }

    protected override float CalculateNormalizedValue()
    {
        // Example: 0.5 + 1 × 0.1 × 0.02 = 0.502. Inputs that push the value past either end are
        // clamped.
        return Mathf.Clamp01( NormalizedValue + input * rate * dt );
    }

    public new void Reset()
    {
        base.Reset();

        start = 0f;
        rate = 0.1f;
    }
}
