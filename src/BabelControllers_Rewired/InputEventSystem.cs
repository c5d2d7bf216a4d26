/*
 * Routes Rewired input events for one player to any number of callbacks, grouped by action id and
 * by event kind: axis activity, button just pressed and button just released. Each kind keeps a
 * dictionary from action id to a callback list. The first subscription for an id registers one
 * Rewired delegate in the Update loop, and later subscriptions only add to the list. When Rewired
 * fires, the matching handler looks the id up and calls each listed callback with an
 * InputEventData wrapper. Removing the last callback for an id drops both the entry and the
 * delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using InputActionEventType = Rewired.InputActionEventType;

/// <summary>
/// Value wrapper around one Rewired event; each getter forwards to the wrapped struct.
/// </summary>
public struct InputEventData
{
    private Rewired.InputActionEventData rewiredInputEventData;

    public InputEventData(Rewired.InputActionEventData obj)
    {
        rewiredInputEventData = obj;
    }

    /// <summary>
    /// Returns the action name in Rewired
    /// </summary>
    public string GetActionName()
    {
        return rewiredInputEventData.actionName;
    }

    /// <summary>
    /// Returns the action id in Rewired
    /// </summary>
    public int GetActionId()
    {
        return rewiredInputEventData.actionId;
    }

    /// <summary>
    /// Returns true if the action is pressed and pass the Dead Zone value
    /// </summary>
    public bool GetButton()
    {
        return rewiredInputEventData.GetButton();
    }

    /// <summary>
    /// Returns the position of the action in the axis pass the Dead Zone value
    /// </summary>
    public float GetAxis()
    {
        return rewiredInputEventData.GetAxis();
    }

    /// <summary>
    /// Returns the name of the Rewired event type enum value, such as ButtonJustPressed, as text.
    /// </summary>
    public string GetEventType()
    {
        return rewiredInputEventData.eventType.ToString();
    }
}

public class InputEventSystem
{
    /// <summary>
    /// A key exists only while its list holds at least one callback, because RemoveEvent deletes
    /// emptied entries.
    /// </summary>
    private Dictionary<int, List<Action<InputEventData>>> axisEventDic;
    private Dictionary<int, List<Action<InputEventData>>> buttonPressedEventDic;
    private Dictionary<int, List<Action<InputEventData>>> buttonReleasedEventDic;

    /// <summary>
    /// Every Rewired delegate is added to and removed from this player.
    /// </summary>
    private Rewired.Player player;

    public InputEventSystem(Rewired.Player player)
    {
        this.player = player;
        // The dictionaries must exist before any Subscribe or Unsubscribe call, since those index
        // them directly.
        InitializeDictionaries();
    }

    /// <summary>
    /// Register a method in Rewired to call when the the actionId change
    /// </summary>
    public void SubscribeAxis(Action<InputEventData> callback, int actionId)
    {
        AddEvent(callback, actionId, InputActionEventType.AxisActiveOrJustInactive, axisEventDic, OnAxisRewiredEvent);
    }


    /// <summary>
    /// Register a method in Rewired to call when the button is pressed
    /// </summary>
    public void SubscribeButtonPressed(Action<InputEventData> callback, int actionId)
    {
        AddEvent(callback, actionId, InputActionEventType.ButtonJustPressed, buttonPressedEventDic, OnButtonPressedRewiredEvent);
    }

    /// <summary>
    /// Register a method in Rewired to call when the button is released
    /// </summary>
    public void SubscribeButtonReleased(Action<InputEventData> callback, int actionId)
    {
        AddEvent(callback, actionId, InputActionEventType.ButtonJustReleased, buttonReleasedEventDic, OnButtonReleasedRewiredEvent);
    }

    /// <summary>
    /// Unsubscribe callback for the event with the actionId
    /// </summary>
    public void UnsubscribeAxis(Action<InputEventData> callback, int actionId)
    {
        RemoveEvent(callback, actionId, InputActionEventType.AxisActiveOrJustInactive, axisEventDic, OnAxisRewiredEvent);
    }

    /// <summary>
    /// Unsubscribe callback for the event with the actionId
    /// </summary>
    public void UnsubscribeButtonPressed(Action<InputEventData> callback, int actionId)
    {
        RemoveEvent(callback, actionId, InputActionEventType.ButtonJustPressed, buttonPressedEventDic, OnButtonPressedRewiredEvent);
    }

    /// <summary>
    /// Unsubscribe callback for the event with the actionId
    /// </summary>
    public void UnsubscribeButtonReleased(Action<InputEventData> callback, int actionId)
    {
        RemoveEvent(callback, actionId, InputActionEventType.ButtonJustReleased, buttonReleasedEventDic, OnButtonReleasedRewiredEvent);
    }

    /// <summary>
    /// Registers the Rewired delegate only when the id is new to this dictionary, so Rewired calls
    /// the handler once per event however many callbacks listen. Subscribing the same callback
    /// twice stores it twice, and it then runs twice per event.
    /// </summary>
    private void AddEvent(Action<InputEventData> callback, int actionId, InputActionEventType actionEventType, Dictionary<int, List<Action<InputEventData>>> eventDic, Action<Rewired.InputActionEventData> rewiredEvent)
    {
        if (!eventDic.ContainsKey(actionId))
        {
            eventDic.Add(actionId, new List<Action<InputEventData>>());
            player.AddInputEventDelegate(rewiredEvent, Rewired.UpdateLoopType.Update, actionEventType, actionId);
        }
        eventDic[actionId].Add(callback);
    }

    /// <summary>
    /// Does nothing if the id or the callback is unknown. List.Remove takes out one occurrence, so
    /// a callback subscribed twice needs two unsubscribes.
    /// </summary>
    private void RemoveEvent(Action<InputEventData> callback, int actionId, InputActionEventType actionEventType, Dictionary<int, List<Action<InputEventData>>> eventDic, Action<Rewired.InputActionEventData> rewiredEvent)
    {
        if (eventDic.ContainsKey(actionId))
        {
            List<Action<InputEventData>> actionList = eventDic[actionId];
            if (actionList.Contains(callback))
            {
                actionList.Remove(callback);
                // The entry and the Rewired delegate are dropped together, keeping AddEvent's rule
                // that a present key means a registered delegate.
                if (!actionList.Any())
                {
                    eventDic.Remove(actionId);
                    // When ReInput is not ready, only the dictionary entry is removed.
                    if (Rewired.ReInput.isReady)
                        player.RemoveInputEventDelegate(rewiredEvent, actionEventType, actionId);
                }
            }
        }
    }

    void OnAxisRewiredEvent(Rewired.InputActionEventData obj)
    {
        CallCallbacks(axisEventDic, obj);
    }

    private void OnButtonPressedRewiredEvent(Rewired.InputActionEventData obj)
    {
        CallCallbacks(buttonPressedEventDic, obj);
    }

    void OnButtonReleasedRewiredEvent(Rewired.InputActionEventData obj)
    {
        CallCallbacks(buttonReleasedEventDic, obj);
    }

    void CallCallbacks(Dictionary<int, List<Action<InputEventData>>> eventDic, Rewired.InputActionEventData obj)
    {
        if (eventDic.ContainsKey(obj.actionId))
        {
            // Callbacks run over a copy, so one that subscribes or unsubscribes during dispatch
            // changes the stored list, not the one being walked; such changes apply from the next
            // event.
            List<Action<InputEventData>> actionList = new List<Action<InputEventData>>(eventDic[obj.actionId]);
            actionList.ForEach(callBack => callBack(new InputEventData(obj)));
            actionList.Clear();
            actionList = null;
        }
    }

    /// <summary>
    /// Capacity is one line per action id plus the three headers, which equals the lines produced:
    /// two axis ids, one pressed id and no released ids give 2 + 1 + 0 + 3 = 6.
    /// </summary>
    public string[] GetEventsInfo()
    {
        const int amountInfoLabels = 3;
        int totalEvents = axisEventDic.Count + buttonPressedEventDic.Count + buttonReleasedEventDic.Count + amountInfoLabels;
        List<string> eventInfo = new List<string>(totalEvents);

        AddEventInfoFromEventDic(axisEventDic, eventInfo, "Axis events");
        AddEventInfoFromEventDic(buttonPressedEventDic, eventInfo, "Button Pressed events");
        AddEventInfoFromEventDic(buttonReleasedEventDic, eventInfo, "Button Released events");

        return eventInfo.ToArray();
    }

    /// <summary>
    /// Adds a header, then one tab-indented line per id, such as "\tAction:5=&gt;2 events" for
    /// action 5 with two callbacks, in dictionary enumeration order.
    /// </summary>
    private void AddEventInfoFromEventDic(Dictionary<int, List<Action<InputEventData>>> eventDic, List<string> eventInfo, string dicName)
    {
        eventInfo.Add(dicName + ":");
        for (int i = 0; i < eventDic.Count; i++)
        {
            KeyValuePair<int, List<Action<InputEventData>>> kv = eventDic.ElementAt(i);
            string info = "\tAction:" + kv.Key + "=>" + kv.Value.Count + " events";
            eventInfo.Add(info);
        }
    }

    private void InitializeDictionaries()
    {
        axisEventDic = new Dictionary<int, List<Action<InputEventData>>>();
        buttonPressedEventDic = new Dictionary<int, List<Action<InputEventData>>>();
        buttonReleasedEventDic = new Dictionary<int, List<Action<InputEventData>>>();
    }

}
