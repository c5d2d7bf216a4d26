/*
 * Copies the head-tracking service's readiness into the EnableHT variable each time the state is
 * entered, then finishes at once so the state can move on.
 */
using HutongGames.PlayMaker;
using TellaDor.PlayMaker;
using TellaDor.Services;
using TellaDor.Log;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
[ActionCategory("SMK HeadTracking")]
public class HeadTrackingAction : HeadTrackingFsmStateAction
{
    public FsmBool EnableHT;

    public override void ExecuteHeadTrackingOperation()
    {
        if (HeadTrackingService.IsServiceReady)
        {
            EnableHT.Value = true;
        }
        else
        {
            EnableHT.Value = false;
        }
        Finish();
    }
}
}
