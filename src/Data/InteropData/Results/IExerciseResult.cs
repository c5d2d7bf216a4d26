// The project's IExerciseResult: the results of an exercise that IInteropService.EndExercise reports to the school server.
using System.Collections.Generic;

namespace TellaDor.Services.Interop
{
    public interface IExerciseResult
    {
        /// <summary>Statistic values by StatisticId header.</summary>
        Dictionary<string, string> Statistics { get; }
    }
}
