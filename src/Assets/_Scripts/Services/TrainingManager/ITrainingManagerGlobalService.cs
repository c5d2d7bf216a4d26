using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using TellaDor.Configuration;
using TellaDor.Services.GraphicsProvider;
using TellaDor.Services.Locutions;
using TellaDor.Services.OutpostScenery;
using TellaDor.Services.Registry;
using TellaDor.Services.Traffic;
using TellaDor.Traffic;
using TrainingManager;
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;
using Zenject;

// The project's ITrainingManagerGlobalService: the public surface of TrainingManagerGlobalService, which implements it, plus IGlobalService.
namespace TellaDor.Services.TrainingManager
{
    public interface ITrainingManagerGlobalService : IGlobalService
    {
        IExerciseTemplate LoadExercise(string path);
        List<TMGoal> GetObjectives();
        void Clear();
    }
}
