using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The project's IScenesData: the public surface of ScenesData, which implements it.
namespace TellaDor.Services.SceneryService
{
    public interface IScenesData
    {
        List<string> ScenariesList { get; }
        List<string> LocalizationsList { get; }
        List<ScenesLocalizedData> Data { get; }
        bool ScenaryContains(string scenary);
        bool LocalizationContains(string localization);
        void AddScene(string scene);
        void AddLocalization(string loc);
        void RemoveScene(string scene);
        void RemoveLocalization(string localization);
        T GetSetting<T>() where T : ScriptableObject;
        T GetSetting<T>(string scenary, string localization) where T : ScriptableObject;
    }
}
