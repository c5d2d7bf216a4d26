/*
 * Sets up Vegetation Studio for the current exercise. On scene initialization it registers the
 * cameras that render vegetation, hands the EnviroSky sun light and wind zone to the manager,
 * loads the baked vegetation package and applies density and distance presets chosen by VR and
 * simulator mode. After that it follows the environment service's configuration events to raise or
 * clear snow on the vegetation systems. InitializeInScene must reach its manager branch before
 * UpdateVegetation or the snow handler run, because both read the vegetation setting and system
 * list it fills. FinalizeInScene releases the environment and data bus subscriptions.
 */
using System.Collections.Generic;
using AwesomeTechnologies.VegetationStudio;
using AwesomeTechnologies.VegetationSystem;
using AwesomeTechnologies.Vegetation.PersistentStorage;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;
using TellaDor.Services.SceneryService;
using TellaDor.Services.VR;
using TellaDor.SimulatorModes;
using UnityEngine;
using Zenject;
using static TellaDor.Services.SceneryService.VegetationSetting;
using TellaDor.Services.EnvironmentService;

public class VegetationService : MonoService, IVegetationService
{
    /// <summary>
    /// Hold the preset picked in UpdateVegetation, the VR one when the global VR service reports VR
    /// and the simulation one otherwise.
    /// </summary>
    private VegetationDensity _vegetationDensity;
    private VegetationDistance _vegetationDistance;
    private VegetationDistance _vegetationlowVisibilityDistance;

    [Inject]
    private IEnvironmentService _environmentService;
    [Inject]
    private IAWSCameraService _cameraService;
    [InjectOptional]
    private IAWSPIPOCameraService _pipoCameraService;
    [Inject]
    private ISceneryService _sceneryService;
    [Inject]
    private IConfiguration _configuration;
    [Inject]
    private IDataBusService _dataBusService;

    [Inject]
    private ISimulatorModes _simMode;
    [Inject]
    private IGlobalVRService _globalVrService;
    [Inject]
    private IRearviewService _rearviewService;

    private TVegetation vegetationBase;
    private PersistentVegetationStorage bakedVegetationHolder;
    private DataBusObject dataBusObject;
    /// <summary>
    /// Reused lookup key: only its Intensity is changed before indexing the snow amount table of
    /// the vegetation setting.
    /// </summary>
    private VegetationSetting.VegetationKey key = new VegetationSetting.VegetationKey(TIntensity.NONE);
    private bool fullBeamLightsEnabled;
    
    private List<VegetationSystemPro> _vegetationSystemList;
    private VegetationSetting _vegetationSetting;
    /// <summary>
    /// Records that a snow amount was applied, so leaving snow weather resets the amount to 0 once
    /// rather than on every non-snow configuration.
    /// </summary>
    private bool _snowEnabled = false;
    
    public override event ServiceReady OnServiceReady;
    public override event ServiceInitializationFailed OnServiceFailed;

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        // A second instance reports a failure and stops before touching the manager or any
        // subscriptions.
        if (CheckInstance())
        {
            OnServiceFailed?.Invoke(this, 19, 1, string.Format("Service {0} has been instanced twice", ServiceName));
            return;
        }

        // With no Vegetation Studio manager in the scene there is nothing to configure, but the
        // service still reports ready so scene startup can go on.
        if (VegetationStudioManager.Instance == null)
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        else
        {
            _vegetationSystemList = VegetationStudioManager.Instance.VegetationSystemList;
            _vegetationSetting = _sceneryService.GetScenerySetting<VegetationSetting>();

            // The list and setting assigned just above must be set before this subscription,
            // because the handler reads both; the current configuration is then applied at once if
            // the environment is ready, or deferred until it is.
            _environmentService.OnEnvConfiguration += OnEnvConfiguration;
            
            if(_environmentService.IsServiceReady) OnEnvConfiguration(_environmentService.EnvironmentConfig);
            else _environmentService.OnServiceReady += OnEnvironmentServiceReady;

            AddEnvironmentCameras();
            
            if (EnviroSky.instance)
            {
                VegetationStudioManager.SetSunDirectionalLight(EnviroSky.instance.directVolumeLight.Light);
                SetWindZone();
            }

            // May find nothing; UpdateVegetation then skips loading the baked package.
            bakedVegetationHolder = GameObject.FindObjectOfType<PersistentVegetationStorage>();
            UpdateVegetation();
            SubscribeToLights();

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }
    }

    /// <summary>
    /// One-shot handler: it removes itself before applying the configuration, so later ready events
    /// do not reapply it.
    /// </summary>
    private void OnEnvironmentServiceReady(IService service)
    {
        _environmentService.OnServiceReady -= OnEnvironmentServiceReady;
        OnEnvConfiguration(_environmentService.EnvironmentConfig);
    }

    public void FinalizeInScene()
    {
        _environmentService.OnEnvConfiguration -= OnEnvConfiguration;

        UnsubscribeToLights();
    }

    /// <summary>
    /// Callers check EnviroSky.instance first, because this reads its wind zone for every
    /// vegetation system.
    /// </summary>
    private void SetWindZone()
    {
        foreach (VegetationSystemPro vegetationSystem in VegetationStudioManager.Instance.VegetationSystemList)
            vegetationSystem.SelectedWindZone = EnviroSky.instance.Components.windZone;
    }

    /// <summary>
    /// Spawns every cell of every vegetation system the manager holds.
    /// </summary>
    private void WarmUpVegetation()
    {
        foreach (VegetationSystemPro vegSystem in VegetationStudioManager.Instance.VegetationSystemList)
        {
            foreach (VegetationCell cell in vegSystem.VegetationCellList)
            {
                vegSystem.SpawnVegetationCell(cell);
            }
        }
    }

    /// <summary>
    /// Public entry that reapplies presets. It needs _vegetationSetting, which only
    /// InitializeInScene's manager branch assigns.
    /// </summary>
    public void UpdateVegetation()
    {
        if (_globalVrService.IsVR())
        {
            _vegetationDensity = _vegetationSetting.vrDensity;
            _vegetationDistance = _vegetationSetting.vrDistance;
            _vegetationlowVisibilityDistance = _vegetationSetting.vrLowVisibilityDistance;
        }
        else
        {
            _vegetationDensity = _vegetationSetting.simulationDensity;;
            _vegetationDistance = _vegetationSetting.simulationDistance;
            _vegetationlowVisibilityDistance = _vegetationSetting.simulationLowVisibilityDistance;
        }

        // The persistent package is swapped in only when both the setting's package and the scene
        // storage exist.
        if (ObjectUtil.IsNotNull(_vegetationSetting.PersistentVegetation) && ObjectUtil.IsNotNull(bakedVegetationHolder))
        {
            bakedVegetationHolder.SetPersistentVegetationStoragePackage(_vegetationSetting.PersistentVegetation);
        }

        if (_simMode.IsTrainingManagerMode())
        {
            // Training manager mode ignores the presets' distances. Through the overload's
            // parameter order this sets PlantDistance to 1000, AdditionalTreeMeshDistance to 100
            // and AdditionalBillboardDistance to 2000.
            UpdateVegetationDistances(1000f, 100f, 2000f);
            // Keeps only the preset's tree density; plant and grass density are set to 0.
            UpdateVegetationDensity(_vegetationDensity.treeDensity, 0, 0);
        }
        else
        {
            UpdateVegetationDensity(_vegetationDensity);
            UpdateVegetationDistances(_vegetationDistance);
        }
    }
    
    /// <summary>
    /// Snow intensity is taken from the environment service's own configuration, not from the
    /// argument. For example, snow at some intensity stores that intensity in the key, and the
    /// mapped amount goes to every system. A later non-snow configuration writes 0 and clears the
    /// flag. Non-snow with no earlier snow changes nothing.
    /// </summary>
    private void OnEnvConfiguration(IEnvironmentConfiguration environmentConfiguration)
    {
        if (VegetationStudioManager.Instance == null || _vegetationSystemList == null) return;

        //Snow
        if (environmentConfiguration.CurrentWeather.Equals(TWeather.SNOW))
        {
            key.Intensity = _environmentService.EnvironmentConfig.CurrentIntensity;

            _snowEnabled = true;
            
            SetSnowValue(_vegetationSetting.Setting[key]);
        }
        else if (!environmentConfiguration.CurrentWeather.Equals(TWeather.SNOW) && _snowEnabled)
        {
            _snowEnabled = false;

            SetSnowValue(0);
        }
    }

    /// <summary>
    /// Systems already at the requested amount are skipped, so RefreshMaterials runs only for
    /// systems whose snow amount really changes.
    /// </summary>
    private void SetSnowValue(float value)
    {
        for (int i = 0; i < _vegetationSystemList.Count; i++)
        {
            if(_vegetationSystemList[i].EnvironmentSettings.SnowAmount.Equals(value)) continue;
            _vegetationSystemList[i].EnvironmentSettings.SnowAmount = value;
            _vegetationSystemList[i].RefreshMaterials();
        }
    }
    private void SubscribeToLights()
    {
        // FullBeamLights changes are subscribed only in simulation mode.
        if (_simMode.IsSimulationMode())
        {
            if (ObjectUtil.IsNotNull(_dataBusService))
            {
                _dataBusService.SubscribeOnChangeValue(DataBusKey.FullBeamLights, OnLights);
            }
        }
    }

    /// <summary>
    /// Receives FullBeamLights changes; the body takes no action.
    /// </summary>
    private void OnLights(DataBusObject data)
    {
    }

    private void UnsubscribeToLights()
    {
        if (ObjectUtil.IsNotNull(_dataBusService))
        {
            _dataBusService.UnsubscribeOnChangeValue(DataBusKey.FullBeamLights, OnLights);
        }
    }

    private void AddEnvironmentCameras()
    {
        // Training manager mode registers only the main camera's camera component; other modes
        // register every environment camera of the main logic camera and, if bound, of the PIPO
        // camera.
        if (!_simMode.IsTrainingManagerMode()) AddCamerasCommon();
        else AddCamerasTM();
    }

    private void AddCamerasCommon()
    {
        foreach (var environmentCamera in _cameraService.MainLogicCamera.EnvironmentCameras)
        {
            AddCamera(environmentCamera);
        }

        // The PIPO service is injected optionally, so it can be null here.
        if (_pipoCameraService == null) return;
        foreach (var environmentCamera in _pipoCameraService.POLogicCamera.EnvironmentCameras)
        {
            AddCamera(environmentCamera);
        }
    }

    private void AddCamerasTM()
    {
        // GetComponentInChildren also checks the main camera object itself before its children.
        AddCamera(_cameraService.MainCamera.GetComponentInChildren<Camera>());
    }

    /// <summary>
    /// Public pass-through so other code can add cameras to the vegetation manager.
    /// </summary>
    public void AddCamera(Camera camera)
    {
        VegetationStudioManager.AddCamera(camera);
    }

    public void RemoveCamera(Camera camera)
    {
        VegetationStudioManager.RemoveCamera(camera);
    }

    private void AddRearviewsCameras()
    {
        foreach (Camera camera in _rearviewService.GetRearviewCameras())
        {
            VegetationStudioManager.AddCamera(camera);
        }
    }

    /// <summary>
    /// Maps a distance preset onto the three-value overload below.
    /// </summary>
    public void UpdateVegetationDistances(VegetationDistance vd)
    {
        UpdateVegetationDistances(vd.vegetationDistance, vd.treeDistance, vd.billboardDistance);
    }

    public void UpdateVegetationDistances(float vegetationDist, float treeDist, float billboardDist)
    {
        // Writes the same values into the settings of every vegetation system the manager holds.
        foreach (VegetationSystemPro vegetationSystem in VegetationStudioManager.Instance.VegetationSystemList)
        {
            vegetationSystem.VegetationSettings.PlantDistance = vegetationDist;
            vegetationSystem.VegetationSettings.AdditionalTreeMeshDistance = treeDist;
            vegetationSystem.VegetationSettings.AdditionalBillboardDistance = billboardDist;
        }
    }

    public void UpdateVegetationDensity(VegetationDensity vd)
    {
        UpdateVegetationDensity(vd.treeDensity, vd.plantDensity, vd.grassDensity);
    }

    /// <summary>
    /// Applies one density triple to every vegetation system of the manager.
    /// </summary>
    public void UpdateVegetationDensity(float treeDens, float plantDens, float grassDens)
    {
        foreach (VegetationSystemPro vegetationSystem in VegetationStudioManager.Instance.VegetationSystemList)
        {
            vegetationSystem.VegetationSettings.TreeDensity = treeDens;
            vegetationSystem.VegetationSettings.PlantDensity = plantDens;
            vegetationSystem.VegetationSettings.GrassDensity = grassDens;
        }
    }

    /// <summary>
    /// Marks the service ready and raises the ready event if it has subscribers.
    /// </summary>
    private void OnLoad(Object[] objects)
    {
        IsServiceReady = true;
        if (ObjectUtil.IsNotNull(OnServiceReady)) OnServiceReady(this);
    }

    /// <summary>
    /// Clears only the readiness flag; subscriptions are released in FinalizeInScene.
    /// </summary>
    public void OnExerciseEndInScene()
    {
        IsServiceReady = false;
    }
}
