using MojoSharp.Utils;
using RouteCreator;
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using UnityEngine;
using Zenject;

// The project's ITrainingManagerStepManager: the public surface of TrainingManagerStepManager, which implements it.
namespace TellaDor.Services.TrainingManager
{
    public interface ITrainingManagerStepManager
    {
        void Init(IExerciseConfiguration exerciseConfiguration);
        void Finalize();
        T GetStep<T>() where T : BaseTrainingManagerStep;
    }
}
