using TellaDor.Services.AWSCamera;
using TellaDor.Services.Vegetation;
using TellaDor.SimulatorModes;
using UnityEngine;
using Zenject;

// The project's ITmEditorCameraService: the public surface of TrainingManagerEditorCameraService, which implements it, plus ISceneService.
namespace TellaDor.Services
{
    public interface ITmEditorCameraService : ISceneService, System.IDisposable
    {
        event CameraPivotChanged OnCameraPivotChanged;
        event LogicCameraCreated OnCameraCreated;
        event CeilingChanged OnCeilingChanged;
        Transform MainCamera { get; }
        ILogicCamera MainLogicCamera { get; }
        GameObject CurrentPivot { get; }
        Camera GetCamera();
        Pivot NextPivot(PIVOT_TYPE pType);
        void ChangeBehaviour(CAMERA_BEHAVIOUR behaviour, GameObject target, Pivot pivot);
        void ChangeBehaviour(ICameraBehaviourData behaviourData, GameObject target, Pivot pivot);
        void EnableCameras(bool enable);
        void EnablePassengerCamera(bool enable);
        void EnableCamerasWithLayer(bool enable, string layer);
        void Dispose();
        void ChangeCameraMode(TmCameraModes cameraMode);
        void ToggleCameraLayer(string layer);
        void ToggleVegetation();
        void UpdateCameraPosition(Vector3 vector3);
        void OnBreathalyerLevel(BreathalyzerLevel level);
        void OnTirednessLevel(TirednessLevel level);
        void OnNextBreathalyerLevel(bool nextLevel);
        void OnNextTirednessLevel(bool nextLevel);
    }
}
