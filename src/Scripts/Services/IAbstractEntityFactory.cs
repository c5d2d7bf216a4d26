using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Exceptions;
using TellaDor.Log;
using UnityEngine;
using Zenject;

// The project's IAbstractEntityFactory: the public surface of EntityFactory, which implements it, plus IService.
namespace TellaDor.Services
{
    public interface IAbstractEntityFactory
    {
        GameObject CreateInstance(string entityName);
        GameObject CreateInstance(GameObject prefab);
        void GetAsset(string assetName, Action<GameObject> onLoad);
        void LoadAsset(string entityName, Action<GameObject> onLoad);
        bool IsLoaded(string entityName);
        List<string> GetCache();
    }
}
