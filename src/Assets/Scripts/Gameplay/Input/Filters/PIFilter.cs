/*
 * Rewrites input from the wrapped service: GetButton always returns true for action 32 and the
 * inverse for action 30, actions 11, 12, 7 and 29 act as press toggles, and actions 8, 9 and 10
 * form a light level raised by action 120 and lowered by action 121. Tick updates the toggles and
 * the light level from button-down events each frame, and GetButton and GetAxis answer from that
 * stored state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor;
using TellaDor.Services;
using UnityEngine;

public class PIFilter : InputServiceDecorator
{
    private int[] fakedSignals = new[]
    {
        32,
    };

    private int[] invertedSignals = new[]
    {
        30,
    };

    private int[] flankedSignals = new[]
    {
        11,
        12,
        7,
        29,
    };

    private int[] lightSignals = new[]
    {
        8,
        9,
        10
    };

    private Dictionary<int, bool> flankedDict;
    private Dictionary<int, bool> lightsDict;
    private bool canChange = true;

    public override void Initialize()
    {
        InitDictionaries();

        base.Initialize();
    }

    public override void Tick()
    {
        if (!decoratedService.IsServiceReady) return;

        foreach (var flankedSignal in flankedSignals)
        {
            if (IsFlankDetectedInSignal(flankedSignal))
            {
                InvertValue(flankedSignal);
            }
        }

        CheckLights();

        FlankHandbrake();
    }

    public override void Dispose()
    {
        flankedDict.Clear();
    }

    public override bool GetButton(int actionId)
    {
        if (fakedSignals.Contains(actionId)) return true;
        if (flankedSignals.Contains(actionId)) return flankedDict[actionId];
        if (lightSignals.Contains(actionId)) return lightsDict[actionId];
        if (invertedSignals.Contains(actionId)) return !base.GetButton(actionId);
        return base.GetButton(actionId);
    }

    public override float GetAxis(int actionId)
    {
        // Toggled actions report as a full axis value, 1 when on and 0 when off.
        if (flankedSignals.Contains(actionId)) return (flankedDict[actionId]) ? 1 : 0;
        return base.GetAxis(actionId);
    }

    private void InitDictionaries()
    {
        flankedDict = new Dictionary<int, bool>(flankedSignals.Length);
        foreach (var flankedSignal in flankedSignals)
        {
            flankedDict.Add(flankedSignal, false);
        }

        lightsDict = new Dictionary<int, bool>();
        foreach (var lightSignal in lightSignals)
        {
            lightsDict.Add(lightSignal, false);
        }
    }

    private bool IsFlankDetectedInSignal(int actionId)
    {
        return GetButtonDown(actionId);
    }

    private void InvertValue(int actionId)
    {
        flankedDict[actionId] = !flankedDict[actionId];
    }

    private void FlankHandbrake()
    {
        // GetAxis(29) goes through this class's override, so it reads the toggled flag of 29 as 1
        // or 0; canChange latches so the flag is forced on only once until the value drops below
        // 0.5.
        if (GetAxis(29) > 0.5f && canChange)
        {
            flankedDict[29] = true;
            canChange = false;
        }

        if (GetAxis(29) < 0.5f) canChange = true;
    }

    private void CheckLights()
    {
        if (GetButtonDown(121)) SetPreviousLight();
        if (GetButtonDown(120)) SetNextLight();
    }

    /// <summary>
    /// Turns on the first light still off, walking 8, 9, 10 in the order they were added; the break
    /// ends the loop right after the write, before the enumerator moves on. Example: with 8 on and
    /// 9 and 10 off, 9 turns on.
    /// </summary>
    private void SetNextLight()
    {
        foreach (var light in lightsDict)
        {
            if (!lightsDict[light.Key])
            {
                lightsDict[light.Key] = true;
                break;
            }
        }
    }

    private void SetPreviousLight()
    {
        // Reverse buffers the entries first, so this finds the last light that is on and turns it
        // off; with 8 and 9 on, 9 goes off.
        foreach (var light in lightsDict.Reverse())
        {
            if (lightsDict[light.Key])
            {
                lightsDict[light.Key] = false;
                break;
            }
        }
    }
}
