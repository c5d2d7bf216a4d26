/*
 * Decorates an input service so that the listed button actions behave as toggles: each press seen
 * on the wrapped service flips a stored flag, and GetButton reports that flag instead of the live
 * button. Tick must run every frame for presses to register, and Initialize must run before Tick
 * or GetButtonUp, because both use the dictionary it builds.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using UnityEngine;

public class FlankFilter : InputServiceDecorator
{
    private readonly int[] flankedSignals = new int[]
    {
        30, 8, 9, 10, 14, 13, 11, 12, 7, 29, 64, 65, 67, 66, 249, 251, 250, 264, 265, 275, 274, 273, 32, 36, 35, 34
    };

    /// <summary>
    /// Actions 64 and 65 start toggled on; every other listed action starts off.
    /// </summary>
    private readonly int[] invertedDefaultFlankedValue = new int[]
        {
            64,
            65
        };
    
    
    private Dictionary<int, bool> flankedDict;
    private const bool DEFAULT_FLANKED_VALUE = false;

    public override void Initialize()
    {
        InitDictionary();

        base.Initialize();
    }

    public override void Dispose()
    {
        flankedDict.Clear();
    }

    public override bool GetButton(int actionId)
    {
        if (ObjectUtil.IsNotNull(flankedDict) && flankedDict.ContainsKey(actionId))
        {
            return flankedDict[actionId];
        }
        else
        {
            return base.GetButton(actionId);
        }
    }

    public override bool GetButtonUp(int actionId)
    {
        if (flankedDict.ContainsKey(actionId))
        {
            // While a toggled action is on, its release is hidden by returning false; while it is
            // off, the real release passes through.
            return !flankedDict[actionId] ? base.GetButtonUp(actionId) : false;
        }
        else
        {
            return base.GetButtonUp(actionId);
        }
    }

    public override void Tick()
    {
        if (!decoratedService.IsServiceReady) return;

        foreach (var flankedSignal in flankedSignals)
        {
            if (IsFlankDetectedInSignal(flankedSignal))
            {
                // Example: action 64 starts true, one press makes GetButton(64) false, and a
                // second press makes it true again.
                InvertValue(flankedSignal);
            }
        }
    }

    private bool IsFlankDetectedInSignal(int actionId)
    {
        return base.GetButtonDown(actionId);
    }

    private void InvertValue(int actionId)
    {
        flankedDict[actionId] = !flankedDict[actionId];
    }

    private void InitDictionary()
    {
        flankedDict = new Dictionary<int, bool>(flankedSignals.Length);

        foreach (var flankedSignal in flankedSignals)
        {
            bool defaultValue = invertedDefaultFlankedValue.Contains(flankedSignal) == true;
            flankedDict.Add(flankedSignal , defaultValue);
        }
    }
}
