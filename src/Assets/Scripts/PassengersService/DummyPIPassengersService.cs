/*
 * A placeholder PI passengers service that reports ready as soon as it is initialized in a scene
 * and does nothing else; its network request events are never raised here.
 */
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Passengers;
using System;

public class DummyPIPassengersService : IPIPassengersService
{
    public string ServiceName => "DummyPIPassengersService";

    public bool IsServiceReady { get; private set; }

    public event Action OnNetReleaseAllPassengersRequests;
    public event Action<PassengerType> OnNetRequestBusStop;
    public event Action<PassengerType> OnNetUploadRequested;
    public event ServiceInitializationFailed OnServiceFailed;
    public event ServiceReady OnServiceReady;

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        IsServiceReady = true;
        // Handlers added after this call miss the event, though IsServiceReady stays true.
        if (ObjectUtil.IsNotNull(OnServiceReady))
            OnServiceReady(this);
    }

    public void FinalizeInScene() { }

    public void OnExerciseEndInScene() { }
}
