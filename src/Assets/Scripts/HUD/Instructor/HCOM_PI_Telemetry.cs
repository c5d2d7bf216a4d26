/*
 * Builds the vehicle's telemetry panel inside the descriptor's canvas group, once per simulation
 * entry. Vehicle service readiness, remote vehicle arrival, OnEnable, replay session loading and
 * simulation entry all call LoadVehicleTelemetryPanel, which does nothing until every precondition
 * holds and no panel is loaded yet. In replay mode the HUD data comes from the vehicle database,
 * looked up by the replay session's vehicle. Otherwise it comes from the vehicle service's remote
 * static info. InitializeComponent must run first because it supplies the canvas group, and
 * OnExitSimulation clears the loaded state so the next entry builds a new panel.
 */
using TellaDor.Configuration;
using TellaDor.ZMS;
using TellaDor.Services.Network.Messages;
using System;
using System.Collections.Generic;
using TellaDor.Exercise;
using TellaDor.HUD;
using Zenject;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using VehicleDynamics;
using TellaDor.Services.Telemetry;
using TellaDor.Services.Replay;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_PI_Telemetry : AbstractHComponent
    {
        private IContextService _contextService;

        private HDES_PI_Telemetry telemetryDescriptor;
        private GlobalOrchestratorFromList _globalOrchestrator;
        /// <summary>
        /// Components attached to the current panel's descriptors; cleared before each build so
        /// only the latest panel's components are shown.
        /// </summary>
        private List<AbstractHComponent> componentsToShow = new List<AbstractHComponent>();

        /// <summary>
        /// Set when subscribing on injection and cleared in OnDestroy; the load requires it, so a
        /// destroyed instance never builds a panel.
        /// </summary>
        private bool _subscribed = false;
        /// <summary>
        /// Stops a second build while a panel is loaded; only OnExitSimulation resets it.
        /// </summary>
        private bool _loaded = false;
        private IEventHUB _eventHub;
        private IVehicleService _vehicleService;
        private DiContainer _container;
        private ISimulatorModes _simulatorModes;
        private IGlobalTelemetryService _globalTelemetryService;
        private IVehicleDatabaseService _vehicleDb;
        private ReplayFileManager _replayFile;

        /// <summary>
        /// Maps a descriptor's full type name to one or more component type names, separated by
        /// commas, that are attached to that descriptor's GameObject.
        /// </summary>
        [Inject(Id = "descriptorsToComponents")]
        protected Dictionary<string, string> DescriptorToComponent;

        private Subscription<IVehicleService> _vehicleSubscription;
        /// <summary>
        /// Source of the panel prefab; set at load time outside replay, and beforehand from the
        /// database in replay.
        /// </summary>
        private HUDVehicleData _hudVehicleData;

        [Inject]
        private void Initialize(IConfiguration configuration, IContextService contextService, GlobalOrchestratorFromList globalOrchestrator, 
            IEventHUB eventHub, DiContainer container, ISimulatorModes simulatorModes, IGlobalTelemetryService globalTelemetryService, IVehicleDatabaseService vehicleDb,
            ReplayFileManager replayFile)
        {
			_contextService = contextService;
            _globalOrchestrator = globalOrchestrator;
            _eventHub = eventHub;
            _container = container;
            _simulatorModes = simulatorModes;
            _globalTelemetryService = globalTelemetryService;
            _vehicleDb = vehicleDb;
            _replayFile = replayFile;

            _globalOrchestrator.OnGoToSimulationEvent += OnEnterSimulation;
            _globalOrchestrator.OnBackFromSimulationEvent += OnExitSimulation;

            _hudVehicleData = null;

            if (!_subscribed)
            {
                _subscribed = true;
                _vehicleSubscription = _eventHub.Subscribe<IVehicleService>(OnReadyVehicleService);
            }
        }

        private void OnReadyVehicleService(IVehicleService obj)
        {
            _vehicleService = obj;

            // If the remote vehicle is not there yet, the load waits for OnRemoteVehicle;
            // otherwise it runs now.
            if (_vehicleService.RemoteMotorVehicle == null)
                _vehicleService.OnRemoteVehicle += OnRemoteVehicle;
            else
            {
                LoadVehicleTelemetryPanel();
            }
        }

        private void LoadVehicleTelemetryPanel()
        {
            // Outside replay this needs the vehicle service; in replay it needs HUD data and an
            // existing file at the "TelemetryFilePath" context variable. It also needs the
            // telemetry service and an enabled component. If any check fails the call returns, and
            // a later handler tries again.
            if (_subscribed &&
                (_simulatorModes.Mode != Mode.Replay || ReplayFileManager.Exists(_contextService.GetVariableValue<string>("TelemetryFilePath"))) &&
                !_loaded && (_simulatorModes.Mode != Mode.Replay ? !ObjectUtil.IsNull(_vehicleService) : !ObjectUtil.IsNull(_hudVehicleData)) && !ObjectUtil.IsNull(_globalTelemetryService) && enabled)
            {
                _loaded = true;

                if (_simulatorModes.Mode != Mode.Replay)
                    _hudVehicleData = _vehicleService.RemoteStaticInfo.HudData;

				(_globalTelemetryService as GlobalTelemetryService).VehicleInfo = _hudVehicleData;

				// The group's first child, the previous panel, is removed at once instead of at
				// frame end, so only the new panel stays under the group; the group must have a
				// child here.
				GameObject _telemetryCanvas = telemetryDescriptor.TelemetryCanvasGroup.transform.GetChild(0).gameObject;
                UnityEngine.Object.DestroyImmediate(_telemetryCanvas);

                GameObject telemetryPanelPrefab = _hudVehicleData.telemetryPanel;

                // The prefab's name is used as a Resources path and the instance is created
                // through the container, so its components receive injection.
                var telemetryPanel = _container.InstantiatePrefabResource(telemetryPanelPrefab.name);
                // Anchors 0 to 1 with a zero size delta make the panel fill its parent; SetParent
                // with false keeps these local values.
                RectTransform rect = telemetryPanel.GetComponent<RectTransform>();
                rect.anchorMax = Vector2.one;
                rect.anchorMin = Vector2.zero;
                rect.sizeDelta = Vector2.zero;
                rect.localPosition = Vector3.zero;
                rect.localScale = Vector3.one;
                rect.anchoredPosition = Vector2.zero;
                telemetryPanel.transform.SetParent(telemetryDescriptor.TelemetryCanvasGroup.transform, false);

                var telemetryPanelDescriptors = telemetryPanel.GetComponentsInChildren<AbstractHComponentDescriptor>();

                componentsToShow.Clear();

                for (int i = 0; i < telemetryPanelDescriptors.Length; i++)
                {
                    AbstractHComponentDescriptor item = telemetryPanelDescriptors[i];

                    // Type.ToString gives the namespace-qualified name, so the dictionary keys
                    // must use that form.
                    var descriptorId = item.GetType().ToString();
                    string componentName;

                    if (DescriptorToComponent.TryGetValue(descriptorId, out componentName))
                    {
                        // A value with two comma-separated names yields two components on the same
                        // GameObject; each name is trimmed before Type.GetType resolves it.
                        var names = componentName.Split(char.Parse(","));

                        for (int j = 0; j < names.Length; j++)
                        {
                            var componente = (AbstractHComponent)_container.InstantiateComponent(Type.GetType(names[j].Trim()), item.gameObject);

                            // Each new component gets this component's screen and its own
                            // descriptor before it is shown.
                            componente.InitializeComponent(ParentScreen, item);

                            componentsToShow.Add(componente);
                        }
                    }
                }

                // Components are shown only after all are created, each receiving this component's
                // screen data.
                foreach (var item in componentsToShow)
                {
                    item.ShowComponent(_screenData);
                }
            }
        }

        private void OnRemoteVehicle()
        {
            // One-shot handler: unsubscribing first means a later remote vehicle event does not
            // trigger another load.
            _vehicleService.OnRemoteVehicle -= OnRemoteVehicle;
            LoadVehicleTelemetryPanel();
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            telemetryDescriptor = (HDES_PI_Telemetry)descriptor;
        }

        /// <summary>
        /// Empty because the panel is shown from the load path instead.
        /// </summary>
        public override void ShowComponent(object screenData) { }

        private void OnDestroy()
        {
            if (ObjectUtil.IsNotNull(_vehicleService))
                _vehicleService.OnRemoteVehicle -= OnRemoteVehicle;
            if (ObjectUtil.IsNotNull(_replayFile))
                _replayFile.OnSessionInfoLoaded -= OnSessionInfoLoaded;
            _vehicleService = null;
            _subscribed = false;
            // Releases the event hub subscription taken in Initialize.
            _eventHub.UnSubscribe<IVehicleService>(_vehicleSubscription);

            if (ObjectUtil.IsNotNull(_globalOrchestrator))
            {
                _globalOrchestrator.OnBackFromSimulationEvent -= OnExitSimulation;
                _globalOrchestrator.OnGoToSimulationEvent -= OnEnterSimulation;
            }
        }

        private void OnEnable()
        {
            // In replay the HUD data depends on the session; if the session is not loaded yet,
            // OnSessionInfoLoaded sets it later and retries the load.
            if (ObjectUtil.IsNotNull(_simulatorModes) && _simulatorModes.Mode == Mode.Replay)
            {
                if (ObjectUtil.IsNull(_replayFile.Session))
                    _replayFile.OnSessionInfoLoaded += OnSessionInfoLoaded;
                else
                    _hudVehicleData = ObjectUtil.IsNotNull(_vehicleDb.GetByMenuKey(_replayFile.Session.Vehicle)) ? 
                        _vehicleDb.GetByMenuKey(_replayFile.Session.Vehicle).HudData : null;
            }

            // If the required data is still missing, the precondition check makes this a no-op.
            LoadVehicleTelemetryPanel();
        }

        private void OnSessionInfoLoaded()
        {
            // One-shot: unsubscribing before loading avoids repeated loads on later session
            // events.
            _replayFile.OnSessionInfoLoaded -= OnSessionInfoLoaded;

			_hudVehicleData = ObjectUtil.IsNotNull(_vehicleDb.GetByMenuKey(_replayFile.Session.Vehicle)) ?
				_vehicleDb.GetByMenuKey(_replayFile.Session.Vehicle).HudData : null;

			LoadVehicleTelemetryPanel();
        }

        /// <summary>
        /// Same steps as OnEnable, run each time the simulation is entered.
        /// </summary>
        private void OnEnterSimulation()
        {
            if (ObjectUtil.IsNotNull(_simulatorModes) && _simulatorModes.Mode == Mode.Replay)
            {
                if (ObjectUtil.IsNull(_replayFile.Session))
                    _replayFile.OnSessionInfoLoaded += OnSessionInfoLoaded;
                else
                    _hudVehicleData = ObjectUtil.IsNotNull(_vehicleDb.GetByMenuKey(_replayFile.Session.Vehicle)) ? 
                        _vehicleDb.GetByMenuKey(_replayFile.Session.Vehicle).HudData : null;
            }

            LoadVehicleTelemetryPanel();
        }

        private void OnExitSimulation()
        {
            // Clearing both lets the next simulation entry build a new panel with fresh vehicle
            // data.
            _loaded = false;
            _hudVehicleData = null;
        }
    }
}
