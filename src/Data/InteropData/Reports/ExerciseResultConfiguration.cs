// The project's exercise report: why an exercise ended (ExecutionExitCompareAction branches on it).
using UnityEngine;

namespace TellaDor.Services.Interop.Reports
{
    public enum ExecutionExitCause
    {
        EXERCISE_DONE,
        EXERCISE_CANCELLED
    }

    public class ExerciseResultConfiguration : ScriptableObject
    {
        public ExecutionExitCause ExerciseExitCause;
    }
}
