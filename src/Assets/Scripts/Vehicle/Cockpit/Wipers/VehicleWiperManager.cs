/*
 * Drives the main vehicle's wiper animation from three held input actions and the ignition value
 * on the data bus. Initialize subscribes to input and builds the status-to-speed table, then
 * finishes setup in OnReady once the vehicle service is ready. OnReady parents dummy objects under
 * each wiper pivot, takes the animator and hooks spawn and ignition events. Every input change,
 * ignition change or completed spawn reruns CheckInputAndChangeWiperStatus. That method picks the
 * fastest held action, forces status 0 while the key state is negative, and either plays the
 * animator at the matching speed or stops it, raising OnPlayWiper or OnStopWiper.
 */
using System;
using System.Collections.Generic;
using TellaDor.Log;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Zenject;

public class VehicleWiperManager : MonoBehaviour, IVehicleWiperManager, IInitializable, IDisposable
{
    private readonly string logTag = "VehicleWiperManager";

    private const int WiperSlowActionName = 34;
    private const int WiperMidActionName = 35;
    private const int WiperFastActionName = 36;
    private const string AnimationBoolName = "Animate";

    /// <summary>
    /// These are copied into wiperStatusToVelocity during Initialize, so edits made afterwards do
    /// not change the playback speed.
    /// </summary>
    public float slowVelocity = .5f;
    public float midVelocity = 1f;
    public float fastVelocity = 1.5f;
    private int wiperStatus = 0;
    private Dictionary<int, float> wiperStatusToVelocity = new Dictionary<int, float>();

    [Inject] private IInputService inputService;
    [Inject] private IVehicleService vehicleService;
    [Inject] private IDataBusService dataBusService;

    private Animator animator;
    private bool initialized = false;
    protected static IExtendedLogger logger = LogManager.Instance.GetLogger();
    /// <summary>
    /// Stays -1 until the first ignition value arrives, and CheckInputAndChangeWiperStatus keeps
    /// the wipers stopped while it is negative.
    /// </summary>
    private int _keyState = -1;

    public event Action<Animator> OnPlayWiper;
    public event Action OnStopWiper;

    private WiperDescriptor _descriptor;

    public void Initialize()
    {
        initialized = false;
        SubscribeToInput();
        InitDictionary();
        // If the service is already ready, setup runs at once. Otherwise it waits for the event.
        // The initialized check in OnReady makes a repeat call do nothing.
        if (vehicleService.IsServiceReady)
            OnReady(null);
        else
            vehicleService.OnServiceReady += OnReady;
    }

    private void SubscribeToInput()
    {
        // Both release and press are subscribed, so the status is recomputed when a wiper button
        // goes down and again when it comes up.
        inputService.SubscribeButtonReleased(OnWiperInputChanged, WiperSlowActionName);
        inputService.SubscribeButtonReleased(OnWiperInputChanged, WiperMidActionName);
        inputService.SubscribeButtonReleased(OnWiperInputChanged, WiperFastActionName);

        inputService.SubscribeButtonPressed(OnWiperInputChanged, WiperSlowActionName);
        inputService.SubscribeButtonPressed(OnWiperInputChanged, WiperMidActionName);
        inputService.SubscribeButtonPressed(OnWiperInputChanged, WiperFastActionName);
    }

    private void OnReady(IService service)
    {
        if (initialized || !vehicleService.IsServiceReady) return;

        _descriptor = vehicleService.MainVehicle.GetComponentInVehicle<WiperDescriptor>();
        // A vehicle without wipers drops the input subscriptions and is marked initialized, so a
        // later ready event does not retry the setup.
        if (_descriptor == null)
        {
            UnSubscribeInput();
            initialized = true;
            return;
        }

        var wipers = _descriptor.wipers;
        foreach (var wiperPair in wipers)
        {
            if (ObjectUtil.IsNull(wiperPair.wiperDummy))
            {
                logger.LogWarning(logTag, "Falta el wiperDummy!!!!! correspondiente a " + wiperPair.wiper.name);
                continue;
            }
            // The dummy is created at the descriptor's origin and then reparented to the wiper
            // pivot. SetParent keeps the world pose by default, so the dummy stays at the
            // descriptor origin but follows the pivot from then on.
            var dummyGameObject = Instantiate(wiperPair.wiperDummy, _descriptor.transform);
            dummyGameObject.transform.localPosition = Vector3.zero;
            dummyGameObject.transform.localRotation = Quaternion.identity;
            dummyGameObject.transform.SetParent(wiperPair.wiper.transform); //  Colocar como padre el pivote del limpiaparabrisas
        }
        
        animator = _descriptor.WiperAnimator;
        if (animator)
            animator.SetBool(AnimationBoolName, false);
        else
        {
            logger.LogWarning(logTag, "Animator is null in " + vehicleService.MainVehicle.Id);
        }

        // Applies the current input immediately. Unless an ignition value has already arrived,
        // _keyState is still -1 and this call stops the wipers.
        CheckInputAndChangeWiperStatus();

        vehicleService.OnCompletedSpawn += OnCompletedSpawn;
        // Spawning start only resets the animator bool, without raising OnStopWiper.
        // OnCompletedSpawn then reapplies the status.
        vehicleService.OnStartSpawn += GoToIdleAnimation;
        if (ObjectUtil.IsNotNull(dataBusService))
        {
            dataBusService.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
        }

        initialized = true;
    }

    private void IndicatorsAnimation(DataBusObject dataBusObject)
    {
        // The data bus value is cast to int. Any negative value disables the wipers in
        // CheckInputAndChangeWiperStatus.
        _keyState = (int)dataBusObject.Value;
        CheckInputAndChangeWiperStatus();
    }

    private void OnCompletedSpawn()
    {
        CheckInputAndChangeWiperStatus();
    }

    private void InitDictionary()
    {
        // Keys 0 to 3 match the values GetWiperStatusByInput can return. A second call to
        // Initialize would make Add throw on duplicate keys.
        wiperStatusToVelocity.Add(0, 0);
        wiperStatusToVelocity.Add(1, slowVelocity);
        wiperStatusToVelocity.Add(2, midVelocity);
        wiperStatusToVelocity.Add(3, fastVelocity);
    }

    private void OnWiperInputChanged(InputEventData inputEventData)
    {
        CheckInputAndChangeWiperStatus();
    }

    private void CheckInputAndChangeWiperStatus()
    {
        // The fastest held action wins. For example, holding mid and slow gives status 2, which
        // maps to midVelocity (1 by default).
        wiperStatus = GetWiperStatusByInput();
        if (_keyState < 0)
        {
            wiperStatus = 0;
        }
        
        float velocity = wiperStatusToVelocity[wiperStatus];
        AnimateWiperWithVelocity(velocity);
    }

    private int GetWiperStatusByInput()
    {
        if (inputService.GetButton(WiperFastActionName))
            return 3;
        if (inputService.GetButton(WiperMidActionName))
            return 2;
        if (inputService.GetButton(WiperSlowActionName))
            return 1;
        return 0;
    }

    private void AnimateWiperWithVelocity(float velocity)
    {
        // A status of 0 stops the wipers. A speed field set to 0 in the inspector also stops them
        // instead of playing at zero speed.
        if (velocity > 0f)
        {
            PlayAnimation(velocity);
        }
        else
        {
            StopAnimation();
        }
    }

    public int GetWiperStatus()
    {
        return wiperStatus;
    }

    /// <summary>
    /// Releases input, spawn and ignition subscriptions. OnServiceReady is not removed here.
    /// </summary>
    public void Dispose()
    {
        UnSubscribeInput();
        if (ObjectUtil.IsNotNull(dataBusService))
        {
            dataBusService.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
        }

        wiperStatusToVelocity.Clear();
        wiperStatusToVelocity = null;
    }

    private void UnSubscribeInput()
    {
        inputService.UnsubscribeButtonReleased(OnWiperInputChanged, WiperSlowActionName);
        inputService.UnsubscribeButtonReleased(OnWiperInputChanged, WiperMidActionName);
        inputService.UnsubscribeButtonReleased(OnWiperInputChanged, WiperFastActionName);

        inputService.UnsubscribeButtonPressed(OnWiperInputChanged, WiperSlowActionName);
        inputService.UnsubscribeButtonPressed(OnWiperInputChanged, WiperMidActionName);
        inputService.UnsubscribeButtonPressed(OnWiperInputChanged, WiperFastActionName);

        // Spawn handlers are removed together with input, including on the early return for a
        // vehicle without wipers.
        if (ObjectUtil.IsNotNull(vehicleService))
        {
            vehicleService.OnCompletedSpawn -= OnCompletedSpawn;
            vehicleService.OnStartSpawn -= GoToIdleAnimation;
        }
    }

    public Animator GetMainAnimator()
    {
        return animator;
    }

    #region Animación
    private void PlayAnimation(float velocity)
    {
        if (!animator) return;
        animator.SetBool(AnimationBoolName, true);
        // Speed scales the whole animator's playback. For example, 1.5 plays the clip at 1.5 times
        // its normal rate.
        animator.speed = velocity;
        // Listeners are notified after the speed is set, so they see the current speed on the
        // animator they receive.
        if (animator && ObjectUtil.IsNotNull(OnPlayWiper)) OnPlayWiper(animator);
    }

    private void StopAnimation()
    {
        // Stopping only clears the bool. The animator keeps the last speed until the next
        // PlayAnimation call.
        GoToIdleAnimation();
        if (ObjectUtil.IsNotNull(OnStopWiper))
        {
            OnStopWiper();
        }
    }

    private void GoToIdleAnimation()
    { 
        if (animator) animator.SetBool(AnimationBoolName, false);
    }
    #endregion
}
