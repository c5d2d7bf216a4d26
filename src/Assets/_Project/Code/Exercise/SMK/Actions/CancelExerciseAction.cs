/*
 * Ends the exercise through the interop service with no exercise result attached. It then moves to
 * the continue event once any interop result arrives.
 */
using HutongGames.PlayMaker;
using UnityEngine;

    namespace TellaDor.PlayMaker.Actions
    {
        [ActionCategory("SMK Interop")]
        public class CancelExerciseAction : global::TellaDor.PlayMaker.Actions.InteropFsmStateAction
        {
            private readonly string logTag = typeof(EndExerciseAction).ToString();

            [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
            public FsmEvent EventContinue;

            public FsmObject ExerciseResult;

            public override void OnUpdate()
            {
                base.OnUpdate();
            }

            public override void ExecuteInteropOperation()
            {
                logger.Log(logTag, "Executing Interop Operation: EndExerciseAction");

                InteropService.OnInteropResult += HandleOnInteropResult;
                // Clearing the field means the cast below passes null as the exercise result.
                ExerciseResult = null;
                InteropService.EndExercise((TellaDor.Services.Interop.IExerciseResult) ExerciseResult);
            }

            void HandleOnInteropResult(TellaDor.Services.Interop.IInterOpResult result)
            {
                // Success and failure are treated the same: every result leads to EventContinue.
                nextEvent = EventContinue;
            }
        }
    }
