using System;
using UnityEngine;

// The project's debounced boolean signal with edge detection (infractions, fuel reserve, fall-off, route checks):
// the filtered signal goes high once the raw signal has stayed true for highDelay seconds and low once it has
// stayed false for lowDelay seconds. HighPulse/LowPulse are true only in the update where the filtered signal
// changed, and OnHigh is raised on each rising edge. The raw signal is read from a function or passed to Update.
public class FilteredSignalEdge
{
    private readonly Func<bool> signal;
    private readonly float highDelay;
    private readonly float lowDelay;

    private float changeStartTime;
    private bool pendingChange;

    public event Action OnHigh;

    public bool RawSignal { get; private set; }
    public bool FilteredSignal { get; private set; }
    public bool HighPulse { get; private set; }
    public bool LowPulse { get; private set; }

    public FilteredSignalEdge(float highDelay, float lowDelay)
    {
        this.highDelay = highDelay;
        this.lowDelay = lowDelay;
    }

    public FilteredSignalEdge(Func<bool> signal, float highDelay, float lowDelay) : this(highDelay, lowDelay)
    {
        this.signal = signal;
    }

    /// <summary>Reads the raw signal from the function given at construction.</summary>
    public void Update()
    {
        Update(signal != null && signal());
    }

    public void Update(bool rawSignal)
    {
        HighPulse = false;
        LowPulse = false;
        RawSignal = rawSignal;

        if (rawSignal == FilteredSignal)
        {
            pendingChange = false;
            return;
        }

        float now = Time.time;
        if (!pendingChange)
        {
            pendingChange = true;
            changeStartTime = now;
        }

        float delay = rawSignal ? highDelay : lowDelay;
        if (now - changeStartTime < delay)
            return;

        pendingChange = false;
        FilteredSignal = rawSignal;
        if (rawSignal)
        {
            HighPulse = true;
            if (OnHigh != null)
                OnHigh();
        }
        else
        {
            LowPulse = true;
        }
    }

    public void Reset()
    {
        RawSignal = false;
        FilteredSignal = false;
        HighPulse = false;
        LowPulse = false;
        pendingChange = false;
    }
}
