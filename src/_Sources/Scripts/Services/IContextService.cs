using System;
using System.Collections.Generic;

// The project's session context (ContextService): who is driving and teaching, the exercise parameters and
// statistics, the simulator info and free named variables.
namespace TellaDor.Services
{
    public interface IContextService : IGlobalService
    {
        event Action OnExerciseParametersValidated;

        IInstructor CurrentInstructor { get; }
        IStudent CurrentStudent { get; }

        Dictionary<string, string> OriginalExerciseParameteres { get; }
        Dictionary<string, string> ModifiedExerciseParameteres { get; set; }
        Dictionary<string, string> CurrentExerciseStatistics { get; set; }
        string XmlStatistics { get; set; }
        IExerciseConfiguration CurrentExerciseConfiguration { get; set; }
        SimulatorInfo CurrentSimulatorInfo { get; set; }

        bool ExerciseParametersAreValid();
        void ValidateParameters(Dictionary<string, string> parameters);
        void Clear();
        void ClearVariable(string var);
        T GetVariableValue<T>(string name);
        void SetVariableValue<T>(string name, T value);
    }
}
