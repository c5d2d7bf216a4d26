/*
 * Sets up the application-wide container. It starts logging, asks any BabelCalibration windows to
 * close, loads the HUD descriptor and prefab maps from XML, and creates the configuration and
 * simulator mode that every later step reads. Unless Configuration_ForceSingleInstance is "0", it
 * snapshots running process names and sets IsOtherSimulatorInstanceRunning, the flag that the
 * input and output installers branch on. VR starts as a coroutine, and the services are bound
 * after it. The training-manager mode decides which GUI and training-manager bindings are used.
 */
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Factories;
using TellaDor.Log;
using TellaDor.Services;
using TellaDor.Services.Locutions;
using TellaDor.Services.RemoteFile;
using TellaDor.Services.Replay;
using TellaDor.Services.TrainingManager;
using TellaDor.SimulatorModes;
using TellaDor.ZMS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.XR;
using Zenject;
using Debug = UnityEngine.Debug;

public class GlobalInstaller : SMKMonoInstaller
{
    /// <summary>
    /// Maps each descriptor key to a component value read from DescriptorsToHandler.xml; bound
    /// under the id "descriptorsToComponents".
    /// </summary>
    private Dictionary<string, string> DescriptorToComponent;
    /// <summary>
    /// Param entries from DefaultParameters.xml, bound under the id "typeHudElements" for
    /// IGUIService only.
    /// </summary>
    private List<Param> TypeHudPrefabMap;

    /// <summary>
    /// Time manager prefab assigned in the inspector; its binding is NonLazy, so it is instantiated
    /// at install time rather than on first injection.
    /// </summary>
    public SMKTimeManager SmkTimeManager;

    public override void InstallBindings()
    {
        // Logging starts first so that every later step can write to the logger.
        InitializeLog();

        Process[] calibrationProcesses = Process.GetProcessesByName("BabelCalibration");
        if (calibrationProcesses.Length != 0)
        {
            // CloseMainWindow only asks each process to close its main window; it neither waits
            // for nor kills the process.
            foreach (Process p in calibrationProcesses) { p.CloseMainWindow(); }
        }
        
        ParseDescriptorToComponentHandler(Application.dataPath + "/configuration/hud/Resources/DescriptorsToHandler.xml");
        ParseTypeHudElement(Application.dataPath + "/configuration/hud/Resources/DefaultParameters.xml");
        
        Container.Bind<IExerciseConfiguration>().To<ExerciseConfiguration>().AsTransient();
        var c = new DefaultConfiguration();
        c.Initialize();
        // Configuration must be assigned before GetCurrentMode, which reads
        // ProductModel.ProductRoot from it.
        Configuration = c;
        Container.BindInstance<IConfiguration>(Configuration);
        var sim = new SimulatorModes();
        sim.Mode = GetCurrentMode();
        SimMode = sim;
        Container.BindInstance<ISimulatorModes>(sim);

        // Force single instance modification.
        string forceLaunch = "1";
        // A missing key raises SMKException and leaves the default "1", so the instance check runs
        // unless the value is exactly "0".
        try
        {
            forceLaunch = Configuration.GetStrValue("Configuration_ForceSingleInstance");
        }
        catch (SMKException) { }
        if (!forceLaunch.Equals("0"))
        {
            Process[] processes = Process.GetProcesses();

            ArrayList nameList = new ArrayList();

            for (int i = 0; i < processes.Length; i++)
            {
                // Reading ProcessName can throw for a process that has exited or cannot be
                // accessed; such entries are skipped rather than stopping the scan.
                try { nameList.Add(processes[i].ProcessName); }
                catch { }
            }

            Configuration.validProcesses = nameList.ToArray(typeof(string)) as string[];
            CheckNumInstancesByProject();
        }

        // InitVR is a coroutine, so VR setup finishes after InstallBindings has returned.
        StartCoroutine(InitVR());

        Container.BindAllInterfaces<LocalizationService>().To<LocalizationService>().AsSingle();
        Container.Bind<IEventHUB>().To<EventHUB>().AsSingle();

        Container.Bind<IStudent>().To<BaseStudent>().AsSingle();
        Container.Bind<IInstructor>().To<BaseInstructor>().AsSingle();

        // Training-manager mode loads the TMGUIManager prefab resource and any other mode loads
        // ObrirexCarGUIManager; both bind as PseudoSimescarGUIService.
        if (SimMode.IsTrainingManagerMode())
            Container.BindAllInterfaces<PseudoSimescarGUIService>().To<PseudoSimescarGUIService>().FromPrefabResource("TMGUIManager").AsSingle();
        else
            Container.BindAllInterfaces<PseudoSimescarGUIService>().To<PseudoSimescarGUIService>().FromPrefabResource("ObrirexCarGUIManager").AsSingle();

        Container.BindInstance(DescriptorToComponent).WithId("descriptorsToComponents");

        // WhenInjectedInto limits this list to IGUIService consumers.
        Container.BindInstance(TypeHudPrefabMap).WithId("typeHudElements").WhenInjectedInto<IGUIService>();
        Container.Bind<IPOFactory>().To<POFactory>().AsSingle();
        Container.Bind<IDisposable>().To<POFactory>().AsSingle();

        Container.Bind<ProductFsmFactory>().AsSingle();

        Container.Bind<SMKTimeManager>().FromPrefab(SmkTimeManager).AsSingle().NonLazy();

        InstallNet();
        InstallRemoteFile();
        InstallRegistry();
        InstallSignals();

        Container.Bind<GlobalOrchestratorFromList>().AsSingle();

        InstallTrainingManager();
        InstallLocutions();
    }

    private static Mode GetCurrentMode()
    {
        // Example: a ProductRoot of "tm" or "TM" yields Mode.TrainingModel, and any other value
        // yields Mode.Simulation.
        bool isTM = Configuration.ProductModel.ProductRoot.Equals("TM", StringComparison.OrdinalIgnoreCase);

        return isTM ? Mode.TrainingModel : Mode.Simulation;
    }

    private void InstallTrainingManager()
    {
        // Training-manager mode binds the editor service and its dialog prefab; otherwise the
        // runtime service is bound under both IGlobalService and ITrainingManagerGlobalService.
        if (SimMode.IsTrainingManagerMode())
        {
            Container.BindAllInterfacesAndSelf<TrainingManagerEditorGlobalService>().To<TrainingManagerEditorGlobalService>().AsSingle();
            // The editor's menu view (TMGoalsComponentController and the wizard pages inject it)
            Container.Bind<global::TrainingManager.TMDialogManager>().FromPrefabResource("TMDialogManager").AsSingle();
        }
        else
        {
            Container.Bind<IGlobalService>().To<TrainingManagerGlobalService>().AsSingle();
            Container.Bind<ITrainingManagerGlobalService>().To<TrainingManagerGlobalService>().AsSingle();
        }
    }

    private void InstallLocutions()
    {
        // Both bindings use AsSingle with the same concrete type, so they share one
        // GlobalLocutionService.
        Container.Bind<IGlobalService>().To<GlobalLocutionService>().FromPrefabResource("GlobalLocutionService").AsSingle();
        Container.Bind<IGlobalLocutionService>().To<GlobalLocutionService>().FromPrefabResource("GlobalLocutionService").AsSingle();
    }

    private void InstallSignals()
    {
        Container.BindSignal<ExitGUIControlSignal>();
        Container.BindSignal<ErrorGUIControlSignal>();

        if (Configuration.ProductModel.IsPI)
        {
            // The replay pause and play signals are declared only when IsPI is set.
            Container.BindSignal<PauseReplaySignal>();
            Container.BindSignal<PlayReplaySignal>();
        }
    }

    private void InstallNet()
    {
        Container.BindAllInterfaces<SimNetworkManager>().To<SimNetworkManager>().FromPrefabResource("NetworkManager").AsSingle();
        Container.BindAllInterfaces<NetworkMessageService>().To<NetworkMessageService>().FromPrefabResource("NetworkMessages").AsSingle();
    }

    private void InstallRemoteFile()
    {
        Container.Bind<ReplayFileManager>().To<ReplayFileManager>().AsSingle();
        Container.Bind<RemoteFileManager>().To<RemoteFileManager>().AsSingle().NonLazy();
        Container.BindAllInterfaces<RemoteFileService>().To<RemoteFileService>().AsSingle();
    }

    private void InstallRegistry()
    {
        Container.Bind<IGlobalService>().To<TellaDor.Services.Registry.RegistryService>().FromPrefabResource("RegistryService").AsSingle();
        Container.Bind<IRegistryService>().To<TellaDor.Services.Registry.RegistryService>().FromPrefabResource("RegistryService").AsSingle();
    }

    private void InitializeLog()
    {
        logger = LogManager.Instance.GetLogger();
        string tag = typeof(GlobalInstaller).ToString();
        logger.Log(tag, $"---- Starting Simulator at {DateTime.Now:yyyy/MM/dd hh:mm:ss}");
        logger.Log(tag, "Initializing Installer ");
    }

    protected void ParseDescriptorToComponentHandler(string file)
    {
        // Result entries are keyed by each Param's key field, not by the loaded dictionary's keys;
        // when a key field repeats, the last value wins.
        Dictionary<string, Param> dict = ParamUtils.LoadParamFile(file, "map");
        DescriptorToComponent = new Dictionary<string, string>(dict.Count);
        for (int i = 0, ii = dict.Values.ToArray().Length; i < ii; i++)
        {
            DescriptorToComponent[dict.Values.ToArray()[i].key] = dict.Values.ToArray()[i].value;
        }
    }

    protected void ParseTypeHudElement(string file)
    {
        Dictionary<string, Param> dict = ParamUtils.LoadParamFile(file, "map");
        TypeHudPrefabMap = dict.Values.ToList();
    }

    private void CheckNumInstancesByProject()
    {
        // The count includes this process, so more than one match means another copy of this
        // product is running.
        if (Process.GetProcessesByName(Application.productName).Length > 1)
        {
            Configuration.IsOtherSimulatorInstanceRunning = true;
        }
        else
        {
            Configuration.IsOtherSimulatorInstanceRunning = false;
            // Otherwise the flag is also set when any name in EXECUTABLE_NAMES appears among the
            // process names captured in InstallBindings.
            foreach (string name in ConfigurationExternalExecutables.EXECUTABLE_NAMES)
            {
                if (Configuration.validProcesses.Contains(name))
                {
                    Configuration.IsOtherSimulatorInstanceRunning = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// If VR is off, XR is disabled and the coroutine ends. Otherwise the device is loaded and one
    /// frame is yielded, because Unity loads the device at the end of the frame. After that XR is
    /// enabled, the resolution is set, and quality level 0 is chosen when a headset is present, 1
    /// when none is.
    /// </summary>
    IEnumerator InitVR()
    {
        if (!UsesVR())
        {
            XRSettings.enabled = false;
            yield break;
        }

        XRSettings.LoadDeviceByName(GetVRDevice());

        yield return null;
        XRSettings.enabled = true;
        SetVRResolution();
        QualitySettings.SetQualityLevel(XRDevice.isPresent ? 0 : 1, true);
    }

    bool UsesVR()
    {
        bool usesVR = false;

        try
        {
            // Any failure, such as a missing key, counts as VR off; any nonzero value counts as
            // on.
            usesVR = Configuration.GetIntValue("Configuration_Uses_VR") != 0;
        }
        catch (Exception)
        {
            usesVR = false;
        }

        return usesVR;
    }

    string GetVRDevice()
    {
        string vrDevice = "OpenVR";

        try
        {
            // Falls back to "OpenVR" when the key cannot be read.
            vrDevice = Configuration.GetStrValue("Configuration_VR_Device");
        }
        catch (Exception)
        {
            vrDevice = "OpenVR";
        }

        return vrDevice;
    }

    void SetVRResolution()
    {
        Resolution r = Screen.currentResolution;

        try
        {
            // If either value fails, the whole resolution reverts to the current one, so a
            // configured width is never paired with the current height; the fullscreen state is
            // kept.
            r.width = Configuration.GetIntValue("Configuration_VR_Resolution_X");
            r.height = Configuration.GetIntValue("Configuration_VR_Resolution_Y");
        }
        catch (Exception)
        {
            r = Screen.currentResolution;
        }

        Screen.SetResolution(r.width, r.height, Screen.fullScreen);
    }
}
