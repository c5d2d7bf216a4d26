using System;
using System.Collections;
using System.Collections.Generic;
using TellaDor.Exceptions;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

// The project's IGameObjectCreationService: the public surface of GameObjectCreationService, which implements it, plus ISceneService.
namespace TellaDor.Services
{
    public interface IGameObjectCreationService : ISceneService
    {
        event Action<GameObject> OnGameObjectCreation;
        event Action<GameObject> OnNetGameObjectCreation;
        event Action<GameObject> OnReplayGameObjectSpawn;
        bool IsEntityAvailable(string entityName);
        void LoadEntity(string entityName);
        void GetEntity(string entityName, Action<GameObject> onLoad);
        GameObject Create(string entityname);
        GameObject Create(GameObject prefab);
        void Spawn(GameObject prefab, Action<GameObject> onLoad);
        void SafeCreate(string entityName, Action<GameObject> onLoad);
        void Release(GameObject spawned);
        void NetCreate(GameObject prefab, Action<GameObject> onNetSpawn);
        void Destroy(GameObject goToDestroy);
        void Destroy(GameObject goToDestroy, float time);
        void NetFinalize();
    }
}
