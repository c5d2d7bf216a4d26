using System;
using System.Collections.Generic;
using System.Globalization;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Log;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.Services.Statistics;
using UnityEngine;
using VehicleDynamics;
using Zenject;

// The project's IStatisticService: the public surface of StatisticsService, which implements it, plus ISceneService.
public interface IStatisticService : ISceneService
{
    Statist GetStaticInfo(string header);
    ResultsParam GetResultsOfStatistics();
}
