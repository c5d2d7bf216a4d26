using System;
using UnityEngine;

// The project's instructor-station camera service: two logic cameras, the instructor's own (PI) and the point of
// view shown to the instructor of the student (PO), each moved between local and remote driving and external pivots
// or set free; CloneView makes a command apply on both.
namespace TellaDor.Services
{
    public interface IAWSPIPOCameraService : IAWSCameraService
    {
        ILogicCamera PICamera { get; }
        ILogicCamera POLogicCamera { get; }
        bool CloneView { get; set; }
        event Action<bool> OnCloneViewChanged;

        void NextLocalExternalCamera(APPLY_ON_CAMERA applyOn);
        void NextRemoteExternalCamera(APPLY_ON_CAMERA applyOn);
        void ChangeToLocalDrivingCamera(APPLY_ON_CAMERA applyOn);
        void ChangeToRemoteDrivingCamera(APPLY_ON_CAMERA applyOn);
        void ActivateFreeCamera(APPLY_ON_CAMERA applyOn, GameObject target);
    }
}
