using System;
using System.Collections.Generic;
using TellaDor.Exceptions;
using TellaDor.Services.AWSCamera;
using UnityEngine;

// The project's instructor-station camera service (bound by AWSCameraInstaller in instructor mode): builds the PI and
// PO logic cameras from the PI/PO camera settings, starts both on the first local driving pivot, and moves either or
// both (APPLY_ON_CAMERA) to the next local or remote external pivot, back to a driving pivot, or to a free camera.
namespace TellaDor.Services
{
    public class AWSPIPOCameraService : AWSCameraService, IAWSPIPOCameraService, IDisposable
    {
        private const string piLogTag = "AWSPIPOCameraService";

        protected LogicCamera poCamera;
        private bool cloneView;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;
        public event Action<bool> OnCloneViewChanged;

        public ILogicCamera PICamera { get { return mainCamera; } }
        public ILogicCamera POLogicCamera { get { return poCamera; } }

        public bool CloneView
        {
            get { return cloneView; }
            set
            {
                if (cloneView == value)
                    return;
                cloneView = value;
                OnCloneViewChanged?.Invoke(cloneView);
            }
        }

        public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            try
            {
                InitializeSettingsAndBehaviours();
                CreateExternalCameras();

                CamParams camParams = new CamParams(_configuration, exerciseConfiguration);
                mainCamera = (LogicCamera)_cameraSystem.CreateCamera(SettingFor(LOGIC_CAMERAS.PI, LOGIC_CAMERAS.MAIN), camParams);
                poCamera = (LogicCamera)_cameraSystem.CreateCamera(SettingFor(LOGIC_CAMERAS.PO, LOGIC_CAMERAS.MAIN), camParams);

                ChangeToLocalDrivingCamera(APPLY_ON_CAMERA.BOTH);
            }
            catch (Exception e)
            {
                logger.LogError(piLogTag, e.ToString());
                OnServiceFailed?.Invoke(this, ErrorCodes.GROUP_CAMERA, ErrorCodes.CODE_CAMERA_LC_NOT_FOUND, e.Message);
                return;
            }

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public void NextLocalExternalCamera(APPLY_ON_CAMERA applyOn)
        {
            MoveToNextPivot(PIVOT_SOURCE.LOCAL, PIVOT_TYPE.EXTERNAL, applyOn);
        }

        public void NextRemoteExternalCamera(APPLY_ON_CAMERA applyOn)
        {
            MoveToNextPivot(PIVOT_SOURCE.REMOTE, PIVOT_TYPE.EXTERNAL, applyOn);
        }

        public void ChangeToLocalDrivingCamera(APPLY_ON_CAMERA applyOn)
        {
            MoveToFirstPivot(PIVOT_SOURCE.LOCAL, applyOn);
        }

        public void ChangeToRemoteDrivingCamera(APPLY_ON_CAMERA applyOn)
        {
            MoveToFirstPivot(PIVOT_SOURCE.REMOTE, applyOn);
        }

        public void ActivateFreeCamera(APPLY_ON_CAMERA applyOn, GameObject target)
        {
            foreach (LogicCamera camera in CamerasFor(applyOn))
            {
                if (behaviourByType.ContainsKey(CAMERA_BEHAVIOUR.SMOOTH_FOLLOW))
                    ChangeBehaviour(camera, CAMERA_BEHAVIOUR.SMOOTH_FOLLOW, target, null);
                camera.EnableFreeCameraInputEvents = true;
            }
        }

        private void MoveToFirstPivot(PIVOT_SOURCE source, APPLY_ON_CAMERA applyOn)
        {
            Pivot pivot = _pivotHandler.FirstPivot(source, PIVOT_TYPE.DRIVING);
            if (pivot == null)
            {
                logger.LogError(piLogTag, string.Format("There isn't a {0} driving pivot", source));
                return;
            }

            foreach (LogicCamera camera in CamerasFor(applyOn))
                Apply(camera, pivot, PIVOT_TYPE.DRIVING, CAMERA_BEHAVIOUR.SIM_DRIVER,
                    camera == poCamera ? LOGIC_CAMERAS.PO : LOGIC_CAMERAS.PI);
        }

        private void MoveToNextPivot(PIVOT_SOURCE source, PIVOT_TYPE type, APPLY_ON_CAMERA applyOn)
        {
            List<Pivot> pivots;
            _pivotHandler.NextPivot(source, type, applyOn, out pivots);

            if (applyOn != APPLY_ON_CAMERA.PO_CAMERA && pivots[0] != null)
                Apply(mainCamera, pivots[0], type, CAMERA_BEHAVIOUR.PARENT, LOGIC_CAMERAS.PI_EXTERNAL);
            if (applyOn != APPLY_ON_CAMERA.PI_CAMERA && pivots[1] != null)
                Apply(poCamera, pivots[1], type, CAMERA_BEHAVIOUR.PARENT, LOGIC_CAMERAS.PO_EXTERNAL);
        }

        private void Apply(LogicCamera camera, Pivot pivot, PIVOT_TYPE type, CAMERA_BEHAVIOUR behaviour, LOGIC_CAMERAS settingType)
        {
            if (camera == null)
                return;

            camera.EnableFreeCameraInputEvents = false;
            if (behaviourByType.ContainsKey(behaviour))
                ChangeBehaviour(camera, behaviour, pivot.gameObject, pivot);
            ChangePivot(camera, pivot, type);

            LogicCameraSetting setting;
            if (settingsByType.TryGetValue(settingType, out setting))
                _cameraSystem.ChangeRenderMode(camera, setting);
        }

        private IEnumerable<LogicCamera> CamerasFor(APPLY_ON_CAMERA applyOn)
        {
            if (applyOn != APPLY_ON_CAMERA.PO_CAMERA && mainCamera != null)
                yield return mainCamera;
            if (applyOn != APPLY_ON_CAMERA.PI_CAMERA && poCamera != null)
                yield return poCamera;
        }

        private LogicCameraSetting SettingFor(LOGIC_CAMERAS type, LOGIC_CAMERAS fallback)
        {
            LogicCameraSetting setting;
            if (settingsByType.TryGetValue(type, out setting) || settingsByType.TryGetValue(fallback, out setting))
                return setting;
            throw new SMKException(ErrorCodes.GROUP_CAMERA, ErrorCodes.CODE_CAMERA_LC_NOT_FOUND,
                string.Format("There isn't a camera setting of type [{0}]", type));
        }
    }
}
