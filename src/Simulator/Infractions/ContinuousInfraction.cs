/*
 * Infraction driven by a flag set from outside through SetInfraction. After Init, a filtered edge
 * detector samples that flag every frame and fires the infraction event on each rising edge. A
 * flag that stays true therefore reports only once.
 */
using TellaDor;
using TellaDor.Exceptions;
using UnityEngine;
using Zenject;

public class ContinuousInfraction : InfractionFSM
{
    private bool isInfringing = false;
    private FilteredSignalEdge signalEdge;

    public override bool IsInfringing()
    {
        return isInfringing;
    }
    
    public override void Init()
    {
        signalEdge = new FilteredSignalEdge(IsInfringing, 0.1f, 0.1f);
        signalEdge.OnHigh += HighFlankDetected;
            
        _initialized = true;
    }

    private void HighFlankDetected()
    {
        FireInfractionEvent();
    }

    public override void SetInfraction(bool isInfraction)
    {
        isInfringing = isInfraction;
    }

    void Update()
    {
        // Until Init creates the edge detector, the field is null, so Update returns early.
        if (!_initialized)
            return;

        signalEdge.Update();
    }
}
