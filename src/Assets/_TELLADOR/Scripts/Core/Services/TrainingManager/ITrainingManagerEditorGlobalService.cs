using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using TellaDor.Configuration;
using TellaDor.SimulatorModes;
using TrainingManager;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Zenject;

using TellaDor.Services.TrainingManager;
// The project's ITrainingManagerEditorGlobalService: the public surface of TrainingManagerEditorGlobalService, which implements it, plus IGlobalService.
namespace TellaDor.Services
{
    public interface ITrainingManagerEditorGlobalService : IGlobalService
    {
        string Title { get; set; }
        string Description { set; }
        string Id { get; set; }
        ExerciseTemplate Exercise { get; }
        string ExercisePath { get; }
        TrainingManagerEditorGlobalService.TrainingManagerMode Mode { get; set; }
        TrainingManagerEditorSpawnPointsManager TMSpawnPointsManager { get; }
        TrainingManagerEditorAssetsManager TMAssetsManager { get; }
        TrainingManagerEditorTriggersManager TMTriggersManager { get; }
        DataSources DataSources { get; }
        ILocalizationService Localization { get; }
        event Action OnLoadExerciseTemplateSuccess;
        event Action OnSaveExerciseTemplateSuccess;
        event Action OnNewExercise;
        event Action<string,string> OnSaveVideo;
        TMText AddOrModifyExerciseLocution(string alias, string text, bool locked = false);
        void AddOrModifyExerciseLocution(TMText locution);
        TMText GetLocution(string alias);
        List<TMText> GetLocutions();
        void DeleteLocution(string alias);
        int ValidateExercise();
        string FirstWrongItem(int errorId);
        void Dispose();
        void CreateExerciseTemplate();
        void AddExerciseParam(string paramName, string value, bool sharedKey = true);
        string GetExerciseParam(string paramName);
        void SetTrainingManagerEvaluationMode(bool objetives, bool points, bool evaluation);
        void SetTMEvaluationModeObjectives(bool value);
        void SetTMEvaluationModeInfractions(bool value);
        void SetTMEvaluationStartingPoints(int points);
        int GetTMTotalLicensePoints();
        void ConfigParamsExerciseTemplate(List<Param> parameters);
        void SaveExerciseTemplate();
        void SaveLocutionsToFile();
        void SaveItemScripts();
        void LoadExerciseTemplate(string path);
        void LocalizeGoals(List<TMGoal> goals);
        void AddExerciseGoal(TMGoal goal);
        void CreateExerciseFolders();
        void DeleteExerciseFolders();
        void RemoveUniqueResource(int type);
        void CopyResource(string fullPath, ResourceType type,bool startingItem);
        string GetVideoPath();
        string GetImagePath();
        string[] GetParamValues(string key);
        void AddScriptToRemove(string fileName);
    }
}
