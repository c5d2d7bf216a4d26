// The project's IExerciseResult: the results of an exercise that IInteropService.EndExercise reports to the school server.
using System.Collections.Generic;

namespace TellaDor.Services.Interop
{
    public interface IExerciseResult
    {
        /// <summary>Statistic values by StatisticId header.</summary>
        Dictionary<string, string> Statistics { get; }

        /// <summary>The exercise's events (vehicle, environment, breakdowns...).</summary>
        List<EventHistory> Events { get; }

        /// <summary>The infractions and driving errors committed.</summary>
        List<InfractionHistoryLog> Infractions { get; }

        /// <summary>The goals reached.</summary>
        List<string> Goals { get; }
    }
}
