/*
 * Registers the camera system's Zenject bindings and does nothing at all in training-manager mode.
 * A factory turns a LogicCameraSetting plus CamParams into an ILogicCamera and receives the logic
 * camera template. The other camera templates are exposed under string ids. InstallCameraService
 * binds one camera service prefab, chosen by simulator mode and, in the default mode, by
 * installSettings. The rest registers the camera system, pivot handler and rearview service as
 * singletons, plus the settings arrays and the passenger render texture.
 */
using System;
using TellaDor.Services;
using TellaDor.Services.AWSCamera;
using UnityEngine;
using Zenject;

public class AWSCameraInstaller : SMKMonoInstaller
{
    [System.Serializable]
    public class InstallSettings
    {
        public enum InstallMode
        {
            Standard,
            Debug
        }

        public InstallMode mode;
        public GameObject debugCameraService;
    }

    public InstallSettings installSettings;
    public LogicCameraSetting[] CameraSettings;
    public VehicleCameraSettings cameraSettings;
    public AbstractCameraBehaviourData[] BehaviourData;
    public GameObject cameraService;
    public GameObject piCameraService;
    public GameObject replayCameraService;
    [Space]
    public GameObject logicCameraTemplate;
    public GameObject environmentCameraTemplate;
    public GameObject globalCameraTemplate;
    public GameObject passengerCameraTemplate;
    [Space]
    public Shader FogShader;

    [Space]
    public RenderTexture passengerCamTexture;

    public override void InstallBindings()
    {
        // Returning here leaves every binding below unregistered, including the camera service
        // itself.
        if (SimMode.IsTrainingManagerMode())
            return;

        Container
            .BindIFactory<LogicCameraSetting, CamParams, ILogicCamera>()
            .FromFactory<LogicCameraFactory>();

        // The template is injected only into the logic camera factory, so other GameObject
        // injection points never receive it by accident.
        Container.BindInstance(logicCameraTemplate).WhenInjectedInto<IFactory<LogicCameraSetting, CamParams, ILogicCamera>>();

        // Several GameObjects share this container, so consumers must ask for the matching string
        // id to get the right template.
        Container.BindInstance(environmentCameraTemplate).WithId("environmentCameraTemplate");
        Container.BindInstance(globalCameraTemplate).WithId("globalCameraTemplate");
        Container.BindInstance(passengerCameraTemplate).WithId("passengerCameraTemplate");

        InstallCameraService();

        Container.Bind<IAWSCameraSystem>().To<AWSCameraSystem>().AsSingle();

        // ToArray hands consumers a plain array of the settings rather than the settings object.
        Container.BindInstance(cameraSettings.CameraSettings.ToArray());

        Container.Bind<PivotHandler>().AsSingle();
        // With AsSingle on the same concrete type, Zenject shares one PivotHandler between these
        // two contracts, so the container disposes the same instance others use.
        Container.Bind<IDisposable>().To<PivotHandler>().AsSingle();

        Container.BindInstance(cameraSettings.BehaviourData.ToArray());

        Container.BindInstance(passengerCamTexture).WithId("passengerCamera");

        // RearviewService is registered under each interface it implements, as one shared
        // instance.
        Container.BindAllInterfaces<RearviewService>().To<RearviewService>().AsSingle();
    }

    void InstallCameraService()
    {
        if (SimMode.IsInstructorMode())
        {
            // The four contracts use the same prefab with AsSingle, so one instantiated service
            // answers all of them.
            Container.Bind<IAWSCameraService>().To<AWSPIPOCameraService>().FromPrefab(piCameraService).AsSingle();
            Container.Bind<IAWSPIPOCameraService>().To<AWSPIPOCameraService>().FromPrefab(piCameraService).AsSingle();
            Container.Bind<ISceneService>().To<AWSPIPOCameraService>().FromPrefab(piCameraService).AsSingle();
            Container.Bind<IDisposable>().To<AWSPIPOCameraService>().FromPrefab(piCameraService).AsSingle();
        }
        else if (SimMode.IsReplayMode())
        {
            Container.Bind<IAWSCameraService>().To<AWSReplayCameraService>().FromPrefab(replayCameraService).AsSingle();
            Container.Bind<IAWSPIPOCameraService>().To<AWSReplayCameraService>().FromPrefab(replayCameraService).AsSingle();
            Container.Bind<ISceneService>().To<AWSReplayCameraService>().FromPrefab(replayCameraService).AsSingle();
            Container.Bind<IDisposable>().To<AWSReplayCameraService>().FromPrefab(replayCameraService).AsSingle();
        }
        else
        {
            // Standard binds every interface of AWSCameraService, while Debug binds only
            // IAWSCameraService and ISceneService, so IAWSPIPOCameraService is not available in
            // Debug.
            if (installSettings.mode == InstallSettings.InstallMode.Standard)
            {
                Container.BindAllInterfaces<AWSCameraService>().To<AWSCameraService>().FromPrefab(cameraService).
                          AsSingle();
            }
            else
            {
                Container.Bind<IAWSCameraService>().To<DebugCameraService>().FromPrefab(installSettings.debugCameraService).AsSingle();
                Container.Bind<ISceneService>().To<DebugCameraService>().FromPrefab(installSettings.debugCameraService).AsSingle();
            }
        }
    }
}
