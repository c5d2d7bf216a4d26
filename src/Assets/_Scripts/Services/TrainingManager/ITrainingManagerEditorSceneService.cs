using RTG;
using RouteCreator;
using Sirenix.Serialization;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Xml.Serialization;
using TMCommand;
using TellaDor.Configuration;
using TellaDor.Services.Locutions;
using TellaDor.Services.Registry;
using TrainingManager;
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;
using Zenject;

using TellaDor.Services.TrainingManager;
// The project's ITrainingManagerEditorSceneService: the public surface of TrainingManagerEditorSceneService, which implements it, plus ISceneService.
namespace TellaDor.Services
{
    public interface ITrainingManagerEditorSceneService : ISceneService
    {
        GameObject SpawnPointPrefab { get; }
        GameObject TriggerPrefab { get; }
        void OnClick(Vector3 ground, GameObject hitObject, int key);
        PanelController ItemOptionsPanel { get; set; }
        GameObject CreateItem(GameObject prefab, TMItemType type, Vector3 ground, Quaternion q);
        void Execute(ITMCommand command);
        void Undo();
        void Redo();
        void DeleteItem(GameObject item, TMItemType itemType, string guid = "");
        void CreateUserVehicleRoute();
        void CreateTrafficRoute(IEnumerable<TrafficVehicleInfo.Id> trafficVehicles);
        bool GizmoShowing { get; set; }
        void ShowGizmo(ObjectTransformGizmo objectTransformGizmo, GameObject targetObject);
        void ShowMoveGizmo(GameObject targetObject);
        void ShowRotationGizmo(GameObject targetObject);
        void ShowScaleGizmo(GameObject targetObject);
        void EnableCreateOnClick(bool enable);
        void CreateSelectedItem(Vector3 ground);
        bool IsItemSelected();
        void HideItemOptionsPanel();
    }
}
