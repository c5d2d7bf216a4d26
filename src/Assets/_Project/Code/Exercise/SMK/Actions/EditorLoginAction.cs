/*
 * Produces login data locally, without any interop call. It builds free-practice screen data from
 * the template of the first product exercise, stores that data in LoginResponse, and selects
 * SuccessEvent.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using TellaDor.Configuration;
using TellaDor.HUD;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("SMK Interop")]
	public class EditorLoginAction : global::TellaDor.PlayMaker.Actions.InteropFsmStateAction
	{
		private readonly string logTag = StringUtils.RemoveNamespaceFromClassName(typeof(EditorLoginAction).ToString());

		public FsmEvent SuccessEvent;

		public FsmObject LoginResponse;


		public override void ExecuteInteropOperation()
		{
			logger.Log(logTag, "Executing Interop Operation: LoginAction");
			
            var editorConfig = UnityEngine.ScriptableObject.CreateInstance<FreePracticeScreenData>();
			// The first ProductExercises entry is the key into ExerciseTemplatesDB. An empty list
			// or a missing key throws here.
			var template = Configuration.ExerciseTemplatesDB[Configuration.ProductExercises[0]];
			var ec = new ExerciseConfiguration(template);
			editorConfig.ExerciseConfiguration = ec;
			LoginResponse.Value = editorConfig;
			nextEvent = SuccessEvent;
		}

	}
}
