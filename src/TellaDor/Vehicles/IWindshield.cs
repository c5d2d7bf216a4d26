using Perception;
using System;
using System.Text.RegularExpressions;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.SceneryService;
using UnityEngine;
using UnityEngine.Assertions;
using VehicleDynamics;
using Zenject;
using EnvironmentSetting = TellaDor.Services.EnvironmentService.EnvironmentSetting;
using TWeather = TellaDor.Services.EnvironmentService.EnvironmentParams.TWeather;

// The project's IWindshield: the public surface of WindshieldManager, which implements it.
namespace TellaDor.Vehicles
{
    public interface IWindshield
    {
        GlassHelper GlassHelper { get; }
        void Init(GameObject model);
        void Dispose();
        void SetInteriorGlassState(GLASS_STATE glassState);
    }
}
