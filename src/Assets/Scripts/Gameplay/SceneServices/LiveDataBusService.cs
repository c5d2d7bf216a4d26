/*
 * Holds a scene-wide key/value store where each key maps to a mutable DataBusObject, and notifies
 * subscribers when a key is written or its value changes. InitializeInScene builds the three
 * dictionaries, all keyed through DataBusKeyComparer, and must run before Write or any Subscribe
 * call; FinalizeInScene clears them and sets them to null again. Write updates the stored object
 * in place and fires change callbacks first and write callbacks second, so readers holding an
 * entry see the new value. Reads return null or default for keys that were never written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor;
using TellaDor.Exceptions;
using TellaDor.Services;

public class LiveDataBusService : MonoService, IDataBusService
{
    private static readonly string logTag = "Live Data Bus";
    private Dictionary<DataBusKey, DataBusObject> busInfo;
    private Dictionary<DataBusKey, List<Action<DataBusObject>>> busCallbacksOnWrite;
    private Dictionary<DataBusKey, List<Action<DataBusObject>>> busCallbacksOnChange;

    public override event ServiceReady OnServiceReady;
    public override event ServiceInitializationFailed OnServiceFailed;

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        // A second instance reports failure and returns without building the dictionaries or
        // setting the service ready.
        if (CheckInstance())
        {
            OnServiceFailed?.Invoke(this, ServiceFailReasons.ServiceInitializedTwice,
                ErrorLevel.CriticalErrorLevel, string.Format("Service {0} has been instanced twice", ServiceName));
            return;
        }

        DataBusKeyComparer keyComparer = new DataBusKeyComparer();

        busInfo = new Dictionary<DataBusKey, DataBusObject>(keyComparer);
        busCallbacksOnWrite = new Dictionary<DataBusKey, List<Action<DataBusObject>>>(keyComparer);
        busCallbacksOnChange = new Dictionary<DataBusKey, List<Action<DataBusObject>>>(keyComparer);

        IsServiceReady = true;
        
        if(ObjectUtil.IsNotNull(OnServiceReady))
            OnServiceReady(this);
            
    }

    public DataBusObject Read(DataBusKey id)
    {
        try
        {
            // Returns null, not an empty entry, for an unknown key; the catch path instead logs
            // the error and returns a new entry whose Value is null.
            return busInfo.ContainsKey(id) ? busInfo[id] : null;
        }
        catch (Exception e)
        {
            logger.LogException(new SMKException(SimulatorException.ExerciseFailedToInitialize));
            logger.LogError(logTag, "Live Data Bus Service: " + id + "Not Founded On Bus");
            return new DataBusObject(id, null);
        }
    }

    public T Read<T>(DataBusKey id)
    {
        DataBusObject entry = Read(id);
        // A missing key gives default(T); a stored value that cannot be cast to T throws.
        return entry != null ? (T) entry.Value : default(T);
    }

    public bool TryRead(DataBusKey id, out DataBusObject data)
    {
        data = busInfo.ContainsKey(id) ? busInfo[id] : null;
        return data != null;
    }

    /// <summary>
    /// Scans the keys one by one for the first whose key field equals the string, bypassing the
    /// comparer; data is null when nothing matches.
    /// </summary>
    public bool TryRead(string key, out DataBusObject data)
    {
        DataBusKey keyOfData = null;
        foreach (DataBusKey dataKey in busInfo.Keys)
        {
            if (dataKey.key.Equals(key))
            {
                keyOfData = dataKey;
                break;
            }
        }

        data = ObjectUtil.IsNotNull(keyOfData) && busInfo.ContainsKey(keyOfData)
            ? busInfo[keyOfData]
            : null;
        
        return data != null;
    }

    public bool TryRead<T>(DataBusKey id, out T data)
    {
        DataBusObject result = new DataBusObject();

        data = TryRead(id, out result) ? (T) result.Value : default(T);
        // Success means the value differs from default(T), so a stored 0, false or null reports
        // false even though the key exists.
        return !Equals(data, default(T));
    }

    public Dictionary<DataBusKey, DataBusObject> GetBusStatus()
    {
        // Returns the live dictionary, not a copy, so changes made by the caller affect the bus.
        return busInfo;
    }

    public void Write(DataBusKey id, object data)
    {
        if (busInfo.ContainsKey(id))
        {
            var prevData = busInfo[id].Value;
            busInfo[id].Value = data;
            // Example: writing 5 over 5 fires only the write callbacks, while writing 5 over 6
            // fires the change callbacks and then the write callbacks.
            if (!Equals(prevData, data))
            {
                Callback(id, busInfo[id], busCallbacksOnChange);
            }
        }
        else
        {
            // A first write always counts as a change, even when the data is null.
            busInfo[id] = new DataBusObject(id, data);
            Callback(id, busInfo[id], busCallbacksOnChange);
        }

        Callback(id, busInfo[id], busCallbacksOnWrite);
    }

    public void SubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> callback)
    {
        if (busCallbacksOnWrite.ContainsKey(id))
            busCallbacksOnWrite[id].Add(callback);
        else
            busCallbacksOnWrite[id] = new List<Action<DataBusObject>> {callback};
    }

    public void UnsubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> callback)
    {
        // Guards the period after FinalizeInScene, when the dictionaries are null; the Subscribe
        // methods have no such guard.
        if (ObjectUtil.IsNull(busCallbacksOnWrite)) return;

        if (busCallbacksOnWrite.ContainsKey(id) && busCallbacksOnWrite[id].Contains(callback))
        {
            busCallbacksOnWrite[id].Remove(callback);
            // Empty lists are dropped, so a key with no subscribers leaves no entry behind.
            if (busCallbacksOnWrite[id].Any() == false)
                busCallbacksOnWrite.Remove(id);
        }
    }

    public void SubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> callback)
    {
        if (busCallbacksOnChange.ContainsKey(id))
            busCallbacksOnChange[id].Add(callback);
        else
            busCallbacksOnChange[id] = new List<Action<DataBusObject>> {callback};
    }

    public void UnsubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> callback)
    {
        if (ObjectUtil.IsNull(busCallbacksOnChange)) return;

        if (busCallbacksOnChange.ContainsKey(id) && busCallbacksOnChange[id].Contains(callback))
        {
            busCallbacksOnChange[id].Remove(callback);
            if (busCallbacksOnChange[id].Any() == false)
                busCallbacksOnChange.Remove(id);
        }
    }

    private void Callback(DataBusKey id, DataBusObject value, Dictionary<DataBusKey, List<Action<DataBusObject>>> dictionaryToCallBack)
    {
        if (!dictionaryToCallBack.ContainsKey(id)) return;

        // Callbacks run in subscription order; a callback that subscribes or unsubscribes on the
        // same key changes this list during the foreach, and List enumeration throws.
        foreach (Action<DataBusObject> action in dictionaryToCallBack[id])
        {
            action(value);
        }
    }

    public void OnExerciseEndInScene()
    {
        IsServiceReady = false;
    }

    public void FinalizeInScene()
    {
        // Empties every callback list before clearing the dictionaries and setting them to null,
        // so any outside reference to a list or to the dictionary from GetBusStatus ends up empty.
        busInfo.Clear();

        for (int i = 0; i < busCallbacksOnWrite.Keys.Count; i++)
        {
            busCallbacksOnWrite[busCallbacksOnWrite.Keys.ToList()[i]].Clear();
        }

        busCallbacksOnWrite.Clear();

        for (int i = 0; i < busCallbacksOnChange.Keys.Count; i++)
        {
            busCallbacksOnChange[busCallbacksOnChange.Keys.ToList()[i]].Clear();
        }

        busCallbacksOnChange.Clear();

        busInfo = null;
        busCallbacksOnWrite = null;
        busCallbacksOnChange = null;
    }
}
