using TellaDor.Configuration;
using UnityEngine;

// The project's main menu screen data (LoginAction fills it from the login answer): the free practice allowed, the
// teaching plan, and the exercise configuration to start.
namespace TellaDor.HUD
{
    public class FreePracticeScreenData : ScriptableObject
    {
        public FreeExercise FreeExercise;
        public Exercises Exercises;
        public ExerciseConfiguration ExerciseConfiguration;
    }
}
