/*
 * PlayMaker action that copies whether the passengers service's selected bus stop requires a ramp
 * into a bool variable, once on state entry or on every frame when everyFrame is set.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Passengers")]
    public class BusStopRequieresRamp : FsmStateAction
    {
        [Zenject.InjectOptional]
        private IPassengersService passengersService;

        [UIHint(UIHint.Variable)]
        public FsmBool requieresRamp;

        [HutongGames.PlayMaker.Tooltip("Repeat every frame.")]
        public bool everyFrame;

        public override void Reset()
        {
            requieresRamp = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            DoNeedsRamp();

            // Without everyFrame the action finishes after the single check so the state can move
            // on; otherwise OnUpdate repeats the check.
            if (!everyFrame)
                Finish();
        }

        public override void OnUpdate()
        {
            DoNeedsRamp();
        }

        private void DoNeedsRamp()
        {
            // The service is injected optionally, so when ObjectUtil.IsNull reports it missing the
            // variable keeps its previous value.
            if (ObjectUtil.IsNull(passengersService))
                return;

           var busStop = passengersService.GetSelectedBusStop();
           // With no stop selected the variable is also left as it was rather than being set to
           // false.
           if (busStop == null)
               return;

           requieresRamp.Value = busStop.RampRequired;
        }
    }
}
