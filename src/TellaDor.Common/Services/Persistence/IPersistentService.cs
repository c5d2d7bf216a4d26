using System;
using System.IO;
using TellaDor.Configuration;
using TellaDor.Log;
using UnityEngine;
using Zenject;

// The project's IPersistentService: the public surface of BasicPersistentService, which implements it, plus ISceneService.
namespace TellaDor.Services
{
    public interface IPersistentService : ISceneService
    {
        void WriteTrace(IPersistent data);
        void Dispose();
    }
}
