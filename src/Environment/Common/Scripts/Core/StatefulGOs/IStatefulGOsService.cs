using System;
using System.Collections.Generic;
using TellaDor;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Zenject;

// The project's IStatefulGOsService: the public surface of StatefulGOsService, which implements it, plus ISceneService.
public interface IStatefulGOsService : ISceneService
{
}
