using System.Collections;
using System.Collections.Generic;
using TellaDor;
using TellaDor.Log;
using TellaDor.Services;
using TellaDor.Services.VR;
using UnityEngine;
using Zenject;

public class FrameRateService : MonoService, IFrameRateService
{
    [Inject]
    IAWSCameraService cameraService;
    [Inject]
    IGlobalVRService globalVrService;

    List<Camera> _camerasToRender = new List<Camera>();
    Dictionary<Camera, Renderer> _renderers = new Dictionary<Camera, Renderer>();

    int thirdCamerasCount = 3;
    int _cameraToUpdate = 0;
    int currentDisplay = 0;
    private bool systemEnabled = true;

    public override event ServiceReady OnServiceReady;
    public override event ServiceInitializationFailed OnServiceFailed;

    public void SubscribeCamera(Camera camera, float minFPS, float maxFPS, Renderer rearviewRenderer)
    {
        _renderers.Add(camera, rearviewRenderer);
        _camerasToRender.Add(camera);
        camera.targetDisplay = currentDisplay++;
        if (currentDisplay > 3) currentDisplay = 0;
    }

    public void EnableCameras(bool enable)
    {
        systemEnabled = enable;
    }

    IEnumerator UpdateCameras()
    {
        WaitForSeconds disabledWait = new WaitForSeconds(0.1f);
        while (_camerasToRender.Count == 0 || !cameraService.IsServiceReady)
        {
            yield return disabledWait;
        }

        bool isVr = globalVrService.IsVR();

        thirdCamerasCount = _camerasToRender.Count / 3;

        List<Camera> firstThird = new List<Camera>(thirdCamerasCount);
        List<Camera> secondThird = new List<Camera>(thirdCamerasCount);
        List<Camera> thirdThird = new List<Camera>(thirdCamerasCount);

        for (int i = 0; i < thirdCamerasCount; ++i)
        {
            firstThird.Add(_camerasToRender[i]);
        }

        for (int i = thirdCamerasCount; i < thirdCamerasCount * 2; ++i)
        {
            secondThird.Add(_camerasToRender[i]);
        }

        for (int i = thirdCamerasCount*2; i < _camerasToRender.Count; ++i)
        {
            thirdThird.Add(_camerasToRender[i]);
        }

        Camera mainCamera = cameraService.MainCamera.GetComponentInChildren<Camera>();

        while(true)
        {
            while (!systemEnabled)
            {
                yield return disabledWait;
            }

            UpdateCameras(firstThird, isVr, mainCamera);
            yield return null;
            UpdateCameras(secondThird, isVr, mainCamera);
            yield return null;
            UpdateCameras(thirdThird, isVr, mainCamera);
            yield return null;
        }
    }

    private void UpdateCameras(List<Camera> currentHalf, bool isVr, Camera mainCamera)
    {
        foreach(var camera in currentHalf)
        {
            if (isVr && !IsVisibleFrom(_renderers[camera], mainCamera))
                continue;

            camera.Render();
        }
    }

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        if (CheckInstance())
        {
            if(OnServiceFailed != null)
                OnServiceFailed(this, Setup.global.enums.serviceManagerErrorCodes.serviceFailDoubleInstance, Setup.global.enums.invalidConfigurationCodes.ok,
                string.Format("Service {0} has been instanced twice", ServiceName));
            return;
        }
        _camerasToRender = new List<Camera>();
        StartCoroutine(UpdateCameras());

        IsServiceReady = true;

        if(OnServiceReady.IsNotNull())
            OnServiceReady(this);
    }

    public void OnExerciseEndInScene()
    {
        IsServiceReady = false;
    }

    public void FinalizeInScene()
    {
        StopAllCoroutines();

        _camerasToRender.Clear();
        _camerasToRender = null;
    }

    bool IsVisibleFrom(Renderer renderer, Camera camera)
    {
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
        return GeometryUtility.TestPlanesAABB(planes, renderer.bounds);
    }
}
