using Rewired;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TellaDor.Exceptions;
using TellaDor.Services.Orchestrator.Plugins;
using TellaDor.Services.Registry;
using TellaDor.SimulatorModes;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using Object = UnityEngine.Object;

using TellaDor.Services.Replay;
// The project's IRecordService: the public surface of RecordService, which implements it, plus ISceneService.
namespace TellaDor.Services
{
    public interface IRecordService : ISceneService
    {
        int CurrentIndex { get; }
        void StartRecord();
        void StopRecord();
        void SaveReplayFile(string path);
    }
}
