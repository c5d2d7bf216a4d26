/*
 * Do-nothing implementation of the data bus interface. Every read reports nothing found: null or
 * the type default, with false from the Try variants. Writes and subscriptions are ignored, and
 * the lifecycle calls have no effect. ServiceName is never assigned, IsServiceReady stays false,
 * and neither event is raised.
 */
using System;
using TellaDor;
using TellaDor.Services;

public class ReplayDataBusService : IDataBusService
{
    public string ServiceName { get; private set; }
    public bool IsServiceReady { get; private set; }
    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;
    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
    }

    public void FinalizeInScene()
    {
    }

    public void OnExerciseEndInScene()
    {
    }

    public DataBusObject Read(DataBusKey id)
    {
        return null;
    }

    public T Read<T>(DataBusKey id)
    {
        // default(T) is null for reference types and zero or false for value types.
        return default(T);
    }

    public bool TryRead(DataBusKey id, out DataBusObject data)
    {
        data = null;
        return false;
    }

    public bool TryRead<T>(DataBusKey id, out T data)
    {
        data = default(T);
        return false;
    }

    /// <summary>
    /// Callbacks are not stored, so none of them is ever invoked.
    /// </summary>
    public void SubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> callback)
    {
    }

    public void UnsubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> callback)
    {
    }

    public void SubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> callback)
    {
    }

    public void UnsubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> callback)
    {
    }

    /// <summary>
    /// The data is discarded, so a later Read of the same key still returns null.
    /// </summary>
    public void Write(DataBusKey id, object data)
    {
    }

    /// <summary>
    /// The string-key lookup also always reports nothing found.
    /// </summary>
    public bool TryRead(string key, out DataBusObject data)
    {
        data = null;
        return false;
    }
}
