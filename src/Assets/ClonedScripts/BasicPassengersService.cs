/*
 * Runs a scene's passenger managers as a Unity component. Zenject fills two manager lists.
 * InitializeInScene calls Init on each initialization manager, marks the service ready and raises
 * OnServiceReady. From then on, Unity's per-frame Update calls OnUpdate on each update manager.
 * FinalizeInScene calls Finish on the initialization managers but leaves the ready flag set. The
 * request, query and flow members do nothing here: queries return false or null, and the declared
 * events are never raised in this class.
 */
using System;
using System.Collections.Generic;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Passengers;
using TellaDor.Services.Passengers.Managers;
using UnityEngine;
using Zenject;

public class BasicPassengersService : MonoService, IPassengersService
{
    public override string ServiceName { get { return "DummyPassengersService"; } }
    public override bool IsServiceReady { get; protected set; }

    List<IPassengersServiceManager> initializableManagers;
    List<IPassengersServiceUpdateManager> updateableManagers;

    /// <summary>
    /// Zenject calls this with the bound implementations of each manager interface; the lists are
    /// stored as passed, not copied.
    /// </summary>
    [Inject]
    void Inject(List<IPassengersServiceManager> initManagers, List<IPassengersServiceUpdateManager> updateManagers)
    { 
        initializableManagers = initManagers;
        updateableManagers = updateManagers;
    }

    public override event ServiceReady OnServiceReady;
    public override event ServiceInitializationFailed OnServiceFailed;

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        foreach (var manager in initializableManagers)
        {
            manager.Init();
        }

        // Readiness is set only after every Init has returned, so if an Init throws, the flag
        // stays false and no ready event is raised.
        IsServiceReady = true;
        if (ObjectUtil.IsNotNull(OnServiceReady))
            OnServiceReady(this);
    }

    public void FinalizeInScene()
    {
        foreach (var manager in initializableManagers)
        {
            manager.Finish();
        }
    }

    void Update()
    {
        // Until InitializeInScene has run, frames skip the update managers entirely.
        if (!IsServiceReady) return;
        foreach (var manager in updateableManagers)
        {
            manager.OnUpdate();
        }
    }

    public void OnExerciseEndInScene() { }

    public void ReleaseAllPassengersRequests(bool force = false) { }

    public void RequestBusStop(PassengerType passengerType) { }

    public void UploadRequested(PassengerType passengerType) { }

    public event Action OnReleaseAllPassengersRequests;
    public event Action<PassengerType> OnUnboardPassengersRequest;
    public event Action<PassengerType> OnBoardPassengersRequest;
    public event Action<PassengerType> OnReleaseUnboardPassengersRequest;
    public event Action OnStartFlow;
    public event Action OnFinishFlow;
    public event Action<PassengerType> OnBoardingStart;
    public event Action<PassengerType> OnBoardingCompleted;
    public event Action<PassengerType> OnUnboardingStart;
    public event Action<PassengerType> OnUnboardingCompleted;

    /// <summary>
    /// Callers always see no pending stop or upload request and no selected bus stop.
    /// </summary>
    public bool IsStopRequested(PassengerType type) { return false; }

    public bool IsUploadStopRequested(PassengerType type) { return false; }

    public bool AnyRequest() { return false; }

    public BusStopPassengersDescriptor GetSelectedBusStop() { return null; }

    public void ResetAll() { }
}
