using DG.Tweening.Plugins;
using System;
using System.Collections.Generic;
using System.Reflection;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.EnvironmentService.PostProcessing;
using TellaDor.Services.EnvironmentService.Shadow;
using UnityEngine;
using Zenject;

// The project's ISceneryService: the public surface of SceneryService, which implements it, plus ISceneService.
namespace TellaDor.Services.SceneryService
{
    public interface ISceneryService : ISceneService
    {
        T GetScenerySetting<T>();
    }
}
