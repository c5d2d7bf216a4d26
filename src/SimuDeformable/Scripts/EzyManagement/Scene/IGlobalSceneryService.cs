using System;
using System.Collections;
using TellaDor.Log;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

// The project's IGlobalSceneryService: the public surface of GlobalSceneryService, which implements it, plus IGlobalService.
namespace TellaDor.Services
{
    public interface IGlobalSceneryService : IGlobalService
    {
        LoadFromSource LoadSceneFrom { get; }
        event SceneryLoaded OnSceneryLoaded;
        SceneryData SceneryData { get; set; }
        void LoadScene(string sceneName);
        void LoadSceneAdditive(string sceneName);
    }
}
