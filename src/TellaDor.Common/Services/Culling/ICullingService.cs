using Core.CullingSystem;
using System;
using UnityEngine;

// The project's ICullingService: the public surface of CullingService, which implements it, plus ISceneService.
namespace TellaDor.Services
{
    public interface ICullingService : ISceneService
    {
    }
}
