using DG.Tweening;
using MojoSharp;
using MojoSharp.SmartObjects;
using System;
using System.IO;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Metrics;
using TellaDor.Services;
using TellaDor.Training;
using TrainingManager;
using UnityEngine;
using UnityEngine.Video;
using Zenject;

using TellaDor.Services.TrainingManager;
// The project's ITrainingManagerSceneService: the public surface of TrainingManagerSceneService, which implements it, plus ISceneService.
namespace TellaDor.Services
{
    public interface ITrainingManagerSceneService : ISceneService
    {
        event Action OnExerciseEnded;
        MojoSharp.SmartObjects.SmartExercise SmartExercise { get; }
        MojoSharp.SmartObjects.SmartUserVehicle SmartUserVehicle { get; }
        TrainingManagerScenePrefabs Prefabs { get; }
        void EndExercise();
        void AddSmartObject(SmartObject smartGo);
        void DeclareObjective(global::TrainingManager.TMGoal goal);
        MojoSharp.Context.Objective GetObjective(global::TrainingManager.TMGoal goal);
        string GetExerciseFolder();
        string VideoPath();
        T GetStep<T>() where T : BaseTrainingManagerStep;
    }
}
