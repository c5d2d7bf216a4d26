/*
 * Holds an exercise configuration and its string parameters as read from a replay; Destroy drops
 * both references and empties the dictionary.
 */
using System.Collections.Generic;

namespace TellaDor.Services.Replay
{
	using Zenject;

	public struct ReplayExercise
	{
		public IExerciseConfiguration exerciseConfiguration;
		public Dictionary<string, string> ExerciseParams;
		
		public ReplayExercise(IExerciseConfiguration exerciseConfiguration, Dictionary<string, string> exerciseParams)
		{
			this.exerciseConfiguration = exerciseConfiguration;
			ExerciseParams = exerciseParams;
		}

		public void Destroy()
		{
			exerciseConfiguration = null;
			// Clearing also empties the dictionary for every copy that shares it.
			if (ObjectUtil.IsNotNull(ExerciseParams))
				ExerciseParams.Clear();
			ExerciseParams = null;
		}
	}
}
