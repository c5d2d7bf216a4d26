/*
 * Compares the exit cause stored in an ExerciseResultConfiguration inside an FSM object with a
 * configured cause, then sends Equal or Different. The comparison runs on entering the state and,
 * with EveryFrame, on every update. ErrorCheck flags the action when neither event is set.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using HutongGames.PlayMaker.Actions;
using TellaDor.Services.Interop.Reports;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("SMK Exercise")]
	public class ExecutionExitCompareAction : FsmStateAction
	{
		[RequiredField]
		public FsmObject ExerciseExitCauseResult;

		public ExecutionExitCause ExitCause;

		public bool EveryFrame;

		[Tooltip("Event sent if Exit Cause is equal")]
		public FsmEvent Equal;
		[Tooltip("Event sent if Exit Cause is different")]
		public FsmEvent Different;



		public override void Reset()
		{
			ExerciseExitCauseResult = null;
			// EXERCISE_DONE is the default cause the stored result is compared with.
			ExitCause = ExecutionExitCause.EXERCISE_DONE;
			Equal = null;
			Different = null;
		}


		public override void OnEnter()
		{
			CompareExitCause();

			if (!EveryFrame)
				Finish();
		}


		public override void OnUpdate()
		{
			CompareExitCause();
		}


		public override string ErrorCheck()
		{
			if (FsmEvent.IsNullOrEmpty(Equal) && FsmEvent.IsNullOrEmpty(Different))
				return "Action sends no events!";

			return "";
		}

		private void CompareExitCause()
		{
			// The object must hold an ExerciseResultConfiguration. A null value or another type
			// throws here.
			var currentCause = ((ExerciseResultConfiguration)ExerciseExitCauseResult.Value).ExerciseExitCause;

			if (ExitCause != currentCause)
			{
				// A missing event for the matched branch simply sends nothing.
				if (Different != null)
				{
					Fsm.Event(Different);
				}
			}
			else
			{
				if (Equal != null)
				{
					Fsm.Event(Equal);
				}
			}
		}
	}
}
