using System;
using UnityEngine;

/// <summary>
/// Control class to be evaluated throught a curve
/// </summary>
[Serializable]
public class CurveControl : NormalizedControl {

    public AnimationCurve normalizedCurve;

    private float normalizedTime;

    /// <summary>
    /// Change normalized time along the curve (0 -> 1)
    /// </summary>
    public void Update(float normalizedTime)
    {
        this.normalizedTime = normalizedTime;
        Update();
    }

    protected override float CalculateNormalizedValue()
    {
        return Evaluate(normalizedTime);
    }

    /// <summary>
    /// Evaluate curve
    /// </summary>
    public float Evaluate(float t)
    {
        // Input and output are both clamped to 0..1; a missing curve yields 0.
        t = Mathf.Clamp01(t);

        return normalizedCurve != null ?
            Mathf.Clamp01(normalizedCurve.Evaluate(t)) : 0f;
    }

    /// <summary>
    /// new hides the base Reset, so a call through a NormalizedControl reference runs the base
    /// version and leaves the curve unchanged.
    /// </summary>
    public new void Reset()
    {
        base.Reset();

        normalizedCurve = AnimationCurve.Linear(0,0,1,1);
        Update(0f);
    }
}
