/*
 * Streams a camera feed through the descriptor's player, but only while the component is enabled
 * and a non-replay simulation is running. Injection stores the services and subscribes to the
 * orchestrator's enter-simulation and exit-simulation events, which set a flag and retry the load.
 * Enabling and disabling the component toggle a second flag and start or stop playback. Loading
 * looks up the camera parameters by the context's serial number, builds an RTSP address from them
 * and plays it. If that fails, it shows one of two localized info messages instead.
 */
using TellaDor.Configuration;
using TellaDor.Diagnostics;
using TellaDor.Extensions;
using TellaDor.Services;
using System;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_CamStreaming : AbstractHComponent
    {
        #region Variables
        private IConfiguration _configuration;
        private IContextService _contextService;
        private string url = null;
        /// <summary>
        /// LoadFoscam plays only when CamEnable and onSimulation are both true.
        /// </summary>
        private bool CamEnable = false;
        private bool onSimulation = false;

        private HDES_PI_CamStreaming camStreamingDescriptor;

        private GlobalOrchestratorFromList _globalOrchestrator;
        private TellaDor.SimulatorModes.ISimulatorModes _simMode;
        #endregion

        #region Public Methods
        [Inject]
        void Initialize(IConfiguration configuration, IContextService contextService, GlobalOrchestratorFromList globalOrchestrator, TellaDor.SimulatorModes.ISimulatorModes simMode)
        {
            _configuration = configuration;
            _contextService = contextService;
            _globalOrchestrator = globalOrchestrator;
            _simMode = simMode;

            _globalOrchestrator.OnGoToSimulationEvent += OnEnterSimulation;
            _globalOrchestrator.OnBackFromSimulationEvent += OnExitSimulation;
        }


        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            camStreamingDescriptor = (HDES_PI_CamStreaming)descriptor;
        }

        public override void ShowComponent(object screenData)
        {
        }
        #endregion

        #region Private Methods

        private void OnDisable()
        {
            CamEnable = false;
            if (ObjectUtil.IsNotNull(camStreamingDescriptor) && ObjectUtil.IsNotNull(camStreamingDescriptor.PlayVlc))
                camStreamingDescriptor.PlayVlc.StopFoscam();
        }

        private void OnEnable()
        {
            CamEnable = true;
            // The descriptor is null until InitializeComponent runs, so an earlier enable only
            // sets the flag.
            if (ObjectUtil.IsNotNull(camStreamingDescriptor) && ObjectUtil.IsNotNull(camStreamingDescriptor.PlayVlc))
                LoadFoscam();
        }

        void OnDestroy()
        {
            if (ObjectUtil.IsNotNull(_globalOrchestrator))
            {
                // Unsubscribing keeps the orchestrator from calling into a destroyed component.
                _globalOrchestrator.OnGoToSimulationEvent -= OnEnterSimulation;
                _globalOrchestrator.OnBackFromSimulationEvent -= OnExitSimulation;
            }
        }

        void LoadFoscam()
        {
            if (ObjectUtil.IsNotNull(_configuration) && onSimulation && CamEnable)
            {
                if (ObjectUtil.IsNotNull(_configuration.FoscamConfigurationDB))
                {
                    // NUL characters are stripped from the serial number before it is used as the
                    // lookup ID.
                    FoscamConfigParam foscam = _configuration.FoscamConfigurationDB.GetParamByID(_contextService.GetVariableValue<string>("Remote_Serial_Number").Replace("\0", ""));
                    if (ObjectUtil.IsNotNull(foscam))
                        url = @"rtsp://" + foscam.User + ":" + foscam.Password + @"@" + foscam.Ip + @":" + foscam.Port + @"/videoSub";
                    else
                        url = null;

                    if (ObjectUtil.IsNotNull(url))
                        camStreamingDescriptor.PlayVlc.PlayFoscam(url);
                    else
                    {
                        // A missing camera entry and a missing configuration database both show
                        // this same message.
                        camStreamingDescriptor.infoText.text = Localization.Get("Locution_0859");
                        camStreamingDescriptor.infoGO.SetActive(true);
                    }
                }
                else
                {
                    camStreamingDescriptor.infoText.text = Localization.Get("Locution_0859");
                    camStreamingDescriptor.infoGO.SetActive(true);
                }
            }
            else
            {
                // This message is shown when no simulation is active or the component is disabled.
                camStreamingDescriptor.infoText.text = Localization.Get("Locution_0860");
                camStreamingDescriptor.infoGO.SetActive(true);
            }
        }

        private void OnEnterSimulation()
        {
            // In replay mode both events are ignored, so onSimulation keeps its previous value.
            if (_simMode.Mode == TellaDor.SimulatorModes.Mode.Replay) return;
            onSimulation = true;
            LoadFoscam();
        }

        private void OnExitSimulation()
        {
            if (_simMode.Mode == TellaDor.SimulatorModes.Mode.Replay) return;
            onSimulation = false;
            // Because onSimulation is now false, this call only shows the message, and playback is
            // then stopped.
            LoadFoscam();
            camStreamingDescriptor.PlayVlc.StopFoscam();
        }
        #endregion
    }
}
