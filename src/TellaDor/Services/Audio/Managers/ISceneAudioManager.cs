using System;
using System.Collections.Generic;
using TellaDor.Services.Orchestrator;
using UnityEngine;
using Zenject;

// The project's ISceneAudioManager: the public surface of BaseAudioManager, which implements it.
namespace TellaDor.Services.Audio.Managers
{
    public interface ISceneAudioManager
    {
        void Init();
        void Finish();
    }
}
