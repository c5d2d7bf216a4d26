/*
 * Moves a crossing entity in a straight line at a speed given in km/h, keeps it on the ground, and
 * reacts when the user vehicle hits it. After Zenject injection in simulation mode, it schedules
 * its own removal and starts a ground-following coroutine. In any other mode it disables itself,
 * so Update never moves it. Cross places and orients the entity and ramps kmhSpeed toward a
 * target, while Update moves it forward every frame. A hit from the user vehicle stops scripted
 * movement, hands the body to physics and shortens the removal delay.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using UnityEngine;
using Zenject;

public class CrossingEntityMovement : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances and read only in PostInjetc, so changing it affects entities
    /// injected afterwards.
    /// </summary>
    private static float autodestroy_time = 15.0f;
    public Animator Animator { get; private set; }

    public static float Autodestroy_time
    {
        get => autodestroy_time;
        set => autodestroy_time = value;
    }

    protected static Dictionary<string, System.Reflection.MethodInfo> actionDictionary = InitActionDict<CrossingEntityMovement>();

    public float kmhSpeed;
    public float acceleration = 0f;

    public bool autoDestroy = true;
    public bool AutoDestroy { get => autoDestroy; set => autoDestroy = value; }
    
    /// <summary>
    /// Subclasses can return their own table here; the reflection-based PerformAction, GetActions
    /// and GetActionNumParams all read through this property.
    /// </summary>
    protected virtual Dictionary<string, System.Reflection.MethodInfo> ActionDictionary => actionDictionary;

    /// <summary>
    /// Maximum angle in degrees between the entity's up and the ground normal for which
    /// UpdateYPosition tilts it onto the slope; beyond it the entity is set upright instead.
    /// </summary>
    [Range(0f, 360f)]
    [SerializeField]
    private float _angleTolerance = 40f;
    
    /// <summary>
    /// When true, Update skips movement; OnCollisionEnter sets it, and it also blocks handling of
    /// any later hit.
    /// </summary>
    private bool _stop = false;

    public bool Stop { get => _stop; set => _stop = value; }
    
    public TCrossingEntityType Type;

    private const float COLLISION_DESTROY_TIME = 3f;

    [Inject] private ISimulatorModes _simMode;
    [Inject] IGameObjectCreationService _gameObjectCreationService;
    [Inject] IGlobalSceneryService _globalSceneryService;

    public void StopAnimation()
    {
        if (Animator != null)
        {
            Animator.StopPlayback();
        }
    }

    protected void Awake()
    {
        Animator = GetComponentInChildren<Animator>();
    }

    /// <summary>
    /// Runs after injection because it needs _simMode. The timer is started by method name, and
    /// OnCollisionEnter cancels it by the same string.
    /// </summary>
    [Inject]
    private void PostInjetc()
    {
        if (IsProductWithTraffic())
        {
            if (autoDestroy)
            {
                Invoke("DestroyEntity", autodestroy_time);
            }
            StartCoroutine(UpdateYPosition());
            UpdateAnimatorParameter();
        }
        else
        {
            // Disabling the component stops Update, and no coroutine or timer has been started.
            enabled = false;
        }
    }

    private bool IsProductWithTraffic()
    {
        return _simMode.IsSimulationMode();
    }

    /// <summary>
    /// Faces the entity along start to end, for example start (0,0,0) and end (0,0,10) turns it
    /// toward +Z, then goes through SetKmHSpeed so a positive acceleration ramps the speed.
    /// </summary>
    public virtual void Cross(Vector3 startPosition, Vector3 endPosition, float newKmhSpeed)
    {
        transform.position = startPosition;
        Vector3 move = endPosition - startPosition;
        transform.rotation = Quaternion.LookRotation(move);

        SetKmHSpeed(newKmhSpeed);
    }

    public void Cross(Vector3 startPosition, Vector3 endPosition)
    {
        Cross(startPosition, endPosition, kmhSpeed);
    }

    protected virtual void Update()
    {
        if (_stop)
            return;

        // Converts km/h to m/s, for example 36 km/h / 3.6 = 10 m/s. Translate uses local space, so
        // the entity moves along its facing.
        float mpsSpeed = kmhSpeed / 3.6f;
        mpsSpeed *= GetCorrectiveSpeedValue();

        transform.Translate(Vector3.forward * Time.deltaTime * mpsSpeed);
    }

    public void SetKmHSpeed(float newSpeed)
    {
        StartCoroutine(Accelerate(newSpeed));
    }

    /// <summary>
    /// acceleration is in km/h per second, and zero or less jumps straight to the target. For
    /// example, from 0 toward 18 at 6 the speed rises by 6 per second for about 3 s. The loop exits
    /// only after passing the target, so the final value can overshoot it by up to one frame's
    /// step.
    /// </summary>
    IEnumerator Accelerate(float toSpeed)
    {
        if (acceleration <= 0f)
        {
            kmhSpeed = toSpeed;
            UpdateAnimatorParameter();
            yield break;
        }
        float step = System.Math.Abs(acceleration) * (toSpeed > kmhSpeed ? 1 : -1);
        while (step > 0f ? kmhSpeed < toSpeed : kmhSpeed > toSpeed)
        {
            kmhSpeed += step * Time.deltaTime;
            UpdateAnimatorParameter();
            yield return null;
        }
    }

    /// <summary>
    /// Every 0.1 s, casts downward along -transform.up from 5 m above the entity, up to 10 m,
    /// against the two ground layers.
    /// </summary>
    IEnumerator UpdateYPosition()
    {
        WaitForSeconds wait = new WaitForSeconds(0.1f); ;

        float maxDistanceToDetectNormal = 0.3f;
        float raysOffsetFromTop = 5.0f;
        float raysOverallMaxDistance = 10.0f;
        float toTheSidesDistance = 0.7f;
        LayerMask layerMask = 1 << LayerMask.NameToLayer("P_Ground");
        layerMask |= 1 << LayerMask.NameToLayer("P_GroundTerrain");

        while (true)
        {
            if (Physics.Raycast(transform.position + Vector3.up * raysOffsetFromTop, transform.up * -1, out var hitMiddle, raysOverallMaxDistance, layerMask))
            {
                bool similarForNormalCorrect = true;

                // Extra probes 0.7 m ahead and behind. The middle normal is used if either height
                // step is under 0.3 m or both steps share a sign. Back 1.0, middle 0.5 and front
                // 0.0 gives steps of 0.5 and 0.5, so it is accepted. Back 0.0, middle 0.5 and
                // front 0.0 gives -0.5 and 0.5, so the pose is left unchanged. If only the middle
                // ray hits, it is accepted.
                if (Physics.Raycast(transform.position + Vector3.up * raysOffsetFromTop + transform.forward * toTheSidesDistance, transform.up * -1, out var hitFront, raysOverallMaxDistance, layerMask) &&
                    Physics.Raycast(transform.position + Vector3.up * raysOffsetFromTop - transform.forward * toTheSidesDistance, transform.up * -1, out var hitBack, raysOverallMaxDistance, layerMask))
                {
                    float DistanceBetweenRaysBack = hitBack.point.y - hitMiddle.point.y;
                    float DistanceBetweenRaysFront = hitMiddle.point.y - hitFront.point.y;
                    similarForNormalCorrect = (Mathf.Abs(DistanceBetweenRaysBack) < maxDistanceToDetectNormal || Mathf.Abs(DistanceBetweenRaysFront) < maxDistanceToDetectNormal) || DistanceBetweenRaysFront * DistanceBetweenRaysBack > 0.0f;
                }

                if (similarForNormalCorrect)
                {
                    if (Vector3.Angle(transform.up, hitMiddle.normal) <= _angleTolerance)
                    {
                        transform.rotation = Quaternion.FromToRotation(transform.up, hitMiddle.normal) * transform.rotation;
                    }
                    else
                    {
                        transform.rotation = Quaternion.FromToRotation(transform.up, Vector3.up) * transform.rotation;
                    }
                    // Sets the height to 0.02 m above the hit point, keeping x and z.
                    transform.position = new Vector3(transform.position.x, hitMiddle.point.y + 0.02f, transform.position.z);
                }
            }
            yield return wait;
        }
    }

    /// <summary>
    /// Moves the entity to the scenery's unused-assets position right away, then asks the creation
    /// service to destroy it after 5 s.
    /// </summary>
    public void DestroyEntity()
    {
        transform.position = _globalSceneryService.SceneryData.unusedAssetsPosition;
        _gameObjectCreationService.Destroy(gameObject, 5f);
    }

    private void UpdateAnimatorParameter()
    {
        if (Animator != null)
        {

        }
    }

    protected virtual float GetCorrectiveSpeedValue()
    {
        return 1;
    }

    public bool PerformAction(string action, string param)
    {
        float temp = 0;
        // On a failed parse TryParse leaves temp at 0, so 0 is passed as a boxed float.
        float.TryParse(param, out temp);
        return PerformAction(action, temp);
    }

    public bool PerformAction(string action, object param)
    {
        var methodBase = GetMethodInfo(action);
        bool isActionFound = methodBase != null;
        if (isActionFound)
        {
            var myParams = methodBase.GetParameters();
            // Methods with two or more parameters are found but not invoked, and the call still
            // returns true.
            if (myParams.Length == 0)
            {
                methodBase.Invoke(this, null);
            }
            else if (myParams.Length == 1)
            {
                methodBase.Invoke(this, new object[] { param });
            }
        }
        else LogActionNotFoundError(action);

        return isActionFound;
    }

    public string[] GetActions()
    {
        return ActionDictionary.Keys.ToArray();
    }

    public int GetActionNumParams(string action)
    {
        var methodBase = GetMethodInfo(action);
        if (methodBase != null)
            return methodBase.GetParameters().Length;
        else return 0;
    }

    protected System.Reflection.MethodInfo GetMethodInfo(string key)
    {
        return ActionDictionary.TryGetValue(key, out var result) ? result : null;
    }

    private void LogActionNotFoundError(string action)
    {
        string debugStr = string.Format("Action: {0} not found, please try [{1}]", action, GetActionsInOneString());
        Debug.Log(debugStr, gameObject);
    }

    private string GetActionsInOneString()
    {
        string[] actions = GetActions();
        return actions.Length > 0 ? string.Join(" | ", actions) : "(Action Dictionary Empty)";
    }

    /// <summary>
    /// Builds the name-to-method table for type T; as shown, no entries are added, so the returned
    /// dictionary is empty.
    /// </summary>
    protected static Dictionary<string, System.Reflection.MethodInfo> InitActionDict<T>() where T : CrossingEntityMovement
    {
        Dictionary<string, System.Reflection.MethodInfo> dict = new Dictionary<string, System.Reflection.MethodInfo>();

        System.Type type = typeof(T);

        return dict;
    }

    void OnCollisionEnter(Collision collision)
    {
        // Reacts only to the first contact, and only with objects on the P_UserVehicle layer.
        if (!_stop && collision.collider.gameObject.layer == LayerMask.NameToLayer("P_UserVehicle"))
        {
            _stop = true;
            // Makes the body non-kinematic with gravity so the physics engine moves it from here
            // on.
            GetComponent<Rigidbody>().isKinematic = false;
            GetComponent<Rigidbody>().useGravity = true;

            StopAnimation();
            // Stops UpdateYPosition and Accelerate so they no longer set the pose or speed of the
            // falling body.
            StopAllCoroutines();
            if (autoDestroy)
            {
                // Replaces the pending 15 s removal with one 3 s after the hit.
                CancelInvoke("DestroyEntity");
                Invoke("DestroyEntity", COLLISION_DESTROY_TIME);
            }
        }
    }

    public void OnDestroy()
    {
        StopAllCoroutines();
    }
}
