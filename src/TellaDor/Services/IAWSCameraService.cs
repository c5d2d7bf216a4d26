using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using TellaDor.Exceptions;
using TellaDor.Services.AWSCamera;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Network;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.VR;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

// The project's IAWSCameraService: the public surface of AWSCameraService, which implements it, plus ISceneService.
namespace TellaDor.Services
{
    public interface IAWSCameraService : ISceneService
    {
        Transform MainCamera { get; }
        ILogicCamera MainLogicCamera { get; }
        GameObject CurrentPivot { get; }
        event CameraPivotChanged OnCameraPivotChanged;
        event LogicCameraCreated OnCameraCreated;
        event CeilingChanged OnCeilingChanged;
        void EnableCameras(bool enable);
        void EnablePassengerCamera(bool enable);
        void EnableCamerasWithLayer(bool enable, string layer);
        Pivot NextPivot(PIVOT_TYPE pType);
        void ChangeBehaviour(CAMERA_BEHAVIOUR behaviour, GameObject target, Pivot pivot);
        void ChangeBehaviour(ICameraBehaviourData behaviourData, GameObject target, Pivot pivot);
        void Dispose();
        void OnBreathalyerLevel(BreathalyzerLevel level);
        void OnTirednessLevel(TirednessLevel level);
        void OnNextTirednessLevel(bool nextLevel);
        void OnNextBreathalyerLevel(bool nextLevel);
    }
}
