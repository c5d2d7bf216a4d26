/*
 * Slows a rigidbody as it nears an obstacle ahead. Each FixedUpdate casts a ray forward up to
 * maxDistance on the chosen layers, ignoring triggers. On a hit, drag and angular drag are set to
 * k times a factor that grows as the distance shrinks; that factor is the distance mapped to 0..1
 * and shaped by bias and gain curves. When the ray stops hitting, drag is reset to zero once.
 * Gizmos draw the ray, the hit point and the factor curve.
 */
using UnityEngine;
using VehicleDynamics;

public partial class DecelerationObstacle: MonoBehaviour
{
    #region SETTING_VARS

    public bool applyInReverse = true;
    public bool applyOnlyInLongitudinal = false;

    [Range(0.01f, 0.99f)]
    public float bias = 0.1f;
    [Range(0.01f, 0.99f)]
    public float gain = 0.5f;

    [Header("Settings")]
    public Rigidbody rb;
    public IWheels wheels;

    [HideInInspector]
    public float starting_k;
    public float k;
    public LayerMask layers;
    public float maxDistance;

    public bool drawGizmos = true;
    [Header("Debug Values")]
    public bool hasCollided;
    public float distance = 0f;
    public float factor;
    public bool isDecelerating; 
    #endregion

    #region ENGINE_RELATED

    private RaycastHit hit;


    void Start()
    {
        starting_k = k;
    }
    private void FixedUpdate()
    {
        hasCollided = Physics.Raycast (transform.position, transform.forward, out hit, maxDistance, layers, QueryTriggerInteraction.Ignore);
        if(hasCollided)
        {
            point = hit.point;
            isDecelerating = true;
            distance = hit.distance;
            AddForce(rb);
        }
        else
        {
            direction = Vector3.zero;
            localForce = Vector3.zero;
            localVelocity = Vector3.zero;
            // Drag is zeroed only on the first frame without a hit after decelerating; later
            // misses leave the body's drag alone.
            if (isDecelerating)
            {
                rb.angularDrag = 0f;
                rb.drag = 0f;
            }

            isDecelerating = false;
        }
    }

    #endregion
    private void AddForce(Rigidbody rb)
    {
        localVelocity = rb.velocity;
        localVelocity = rb.transform.InverseTransformVector(localVelocity);
        Vector3 Aux = Vector3.zero;

        factor = GetFactor(distance);

        // With applyInReverse off, movement backwards along local z gets no counter-force.
        if (!applyInReverse && localVelocity.z < 0.0f)
            localForce = Vector3.zero;
        else
            localForce = -localVelocity * k * factor;
        
        if (applyOnlyInLongitudinal)
        {
            localForce.x = 0f;
            localForce.y = 0f;
            Aux = Vector3.left * localForce.z;
            
        }
        
        // With applyInReverse set, drag is always applied; when it is unset, wheels spinning
        // backwards on average (below -1) remove it.
        if (GetWheelsAngularVelocity() > -1f || applyInReverse)
        {
            rb.angularDrag = k * factor;
            rb.drag = k * factor;
        
        }
        else
        {
            rb.angularDrag = 0f;
            rb.drag = 0f;
        }
    }

    /// <summary>
    /// Maps distance to 1 at zero and to 0 at maxDistance, clamped, then shapes it. Example with
    /// maxDistance 10, distance 5, bias 0.1 and gain 0.5: t is 0.5, bias gives 0.5/(8*0.5+1) = 0.1,
    /// and gain 0.5 leaves it at 0.1.
    /// </summary>
    public float GetFactor(float distance)
    {
        float t = Mathf.InverseLerp(maxDistance, 0, distance);
        t = GetBias(t, this.bias);
        t = GetGain(t, this.gain);

        return t;
    }

    /// <summary>
    /// Keeps 0 and 1 fixed; bias 0.5 returns t, a smaller bias bends the curve down and a larger
    /// one bends it up.
    /// </summary>
    float GetBias(float t, float bias)
    {
        return (t / ((1f / bias - 2f) * (1f - t) + 1f));
    }

    /// <summary>
    /// Applies bias to each half of the range in mirror image, which gives an S shape for gain
    /// below 0.5 and the reverse above it; gain 0.5 returns t unchanged.
    /// </summary>
    float GetGain(float t, float gain)
    
    {
        if (t < 0.5)
            return GetBias(t * 2, gain) / 2;
        else
            return GetBias(t * 2 - 1, 1 - gain) / 2 + 0.5f;
    }

    private void OnDrawGizmos()
    {
        if (!drawGizmos)
            return;

        Gizmos.color = Color.green;
        Gizmos.DrawRay(transform.position, transform.forward * maxDistance);

        if(isDecelerating)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(point, 0.1f);
            Gizmos.DrawLine(transform.position, point);
        }
        Gizmos.matrix = transform.localToWorldMatrix;

        // The curve height is log10(k), so each tenfold change in k moves the drawn curve by one
        // unit.
        float value = k;
 
        value = Mathf.Log10(value);
        
        float inc = 0.05f;
        for (float d = 0; d <= maxDistance; d+= inc)
        {
            DrawCurveNode(d, inc, value);
         }

        Gizmos.DrawRay(Vector3.zero, localForce * 10);

        Gizmos.matrix = Matrix4x4.identity;

    }

  
    /// <summary>
    /// Draws one cube per distance step in local space, colored from white to red by factor and
    /// green where the current hit distance falls.
    /// </summary>
    private void DrawCurveNode(float d, float inc, float height)
    {
        float factor = GetFactor(d);
        Color color = Color.Lerp(Color.white, Color.red, factor);
        if(isDecelerating && IsInRange(distance, d, d+inc))
        {
            color = Color.green;
            

        }
        Gizmos.color = color;


        Vector3 size = Vector3.forward * (d + 0.5f * inc);
        Vector3 offset = height * factor * Vector3.up;
        Vector3 pos = size + offset;
        Gizmos.DrawCube(pos, Vector3.one * inc);

    }

    public static bool IsInRange(float value, float min, float max)
    {
        return value >= min && value <= max;
    }
    private void OnValidate()
    {
        // Keeps maxDistance at 0.1 or more so the ray, the distance mapping and the gizmo loop
        // have a non-zero range.
        maxDistance = Mathf.Max(0.1f, maxDistance);
    }
    /// <summary>
    /// Mean angular velocity over all wheel states.
    /// </summary>
    float GetWheelsAngularVelocity()
    {
        float wheelsVelocity = 0f;

        foreach (var wheel in this.wheels.WheelStates())
            wheelsVelocity += wheel.angularVelocity;

        return (wheelsVelocity / wheels.WheelStates().Length);
    }
}
