/*
 * Declares four fixed plugin sequences as ordered lists of plugin interface types, for simulation,
 * replay, training manager and debug modes. In every list the exercise configuration plugin comes
 * before the scene loader, which comes before scene injection and then service loading.
 */
using System;
using System.Collections.Generic;

namespace TellaDor.Services.Orchestrator.Plugins
{
    public static class OrchestratorPluginsConfigurations
    {
        /// <summary>
        /// Only this list uses all three network initialization steps: the first step comes before
        /// everything, the second after scene loading and the third after service loading.
        /// </summary>
        public static readonly List<Type> SimulationConfiguration = new List<Type>
        {
            typeof(INetInitializeFirstStepPlugin),
            typeof(IExerciseConfigurationPlugin),
            typeof(IScenesLoaderPlugin),
            typeof(INetInitializeSecondStepPlugin),
            typeof(ISceneInjectPlugin),
            typeof(IServicesLoaderPlugin),
            typeof(INetInitializeThirdStepPlugin),
            typeof(IExerciseInstantiatorPlugin),
        };

        public static readonly List<Type> ReplayConfiguration = new List<Type>
        {
            typeof(IExerciseConfigurationPlugin),
            typeof(IScenesLoaderPlugin),
            typeof(ISceneInjectPlugin),
            typeof(IServicesLoaderPlugin),
        };

        public static readonly List<Type> TrainingManagerConfiguration = new List<Type>
        {
            typeof(IExerciseConfigurationPlugin),
            typeof(IScenesLoaderPlugin),
            typeof(ISceneInjectPlugin),
            typeof(IServicesLoaderPlugin),
        };

        /// <summary>
        /// Same as the replay and training manager lists, plus the third network step at the end.
        /// </summary>
        public static readonly List<Type> DebugConfiguration = new List<Type>
        {
            typeof(IExerciseConfigurationPlugin),
            typeof(IScenesLoaderPlugin),
            typeof(ISceneInjectPlugin),
            typeof(IServicesLoaderPlugin),
            typeof(INetInitializeThirdStepPlugin),
        };
    }
}
