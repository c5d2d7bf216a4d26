/*
 * Drives a HUD panel that shows live vehicle telemetry: the gear, blinkers, beams, and one panel
 * per vehicle type. Zenject injection subscribes to the telemetry-service-ready and
 * back-from-simulation events. InitializeComponent then casts the descriptor, dims the root panel,
 * wires the consumption toggles, hides every indicator image and tries to activate. Activation
 * sets _telemetryEnable, and from then on Update calls LoadTelemetry every frame. LoadTelemetry
 * writes the shared fields and then fills only the first available vehicle panel. OnDisable and
 * OnExitSimulation clear the flag and dim the panel again, while OnEnable and the service-ready
 * event retry activation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TellaDor.Services.Telemetry;
using Zenject;
using TellaDor.SimulatorModes;
using TellaDor.Services;

namespace TellaDor.HUD
{
    /// <summary>
    /// The fields telemetryDescriptor and _telemetryEnable are the shared state. Every load method
    /// writes into the descriptor, and the flag decides whether Update does any work.
    /// </summary>
    public class HCOM_PI_VehicleTelemetry : AbstractHComponent
    {
        private IContextService _contextService;
        /// <summary>
        /// Null until InitializeComponent casts the descriptor it receives.
        /// CheckTelemetryActivation tests it, so an OnEnable call that arrives before
        /// initialization does not activate anything.
        /// </summary>
        private HDES_PI_VehicleTelemetry telemetryDescriptor;
        private IGlobalTelemetryService _globalTelemetryService;
        private ISimulatorModes _simulatorModes;
        private GlobalOrchestratorFromList _globalOrchestrator;

        /// <summary>
        /// Set to true only by CheckTelemetryActivation. It is cleared by OnDisable, OnDestroy and
        /// OnExitSimulation.
        /// </summary>
        private bool _telemetryEnable = false;
        /// <summary>
        /// Shared out target for every TryGetValue call. The code uses only the boolean result and
        /// reads each displayed value again through GetValue.
        /// </summary>
        private float value;

        /// <summary>
        /// Zenject calls this with the bound services. Both event subscriptions made here are
        /// removed again in OnDestroy.
        /// </summary>
        [Inject]
        private void Initialize(IContextService contextService, ISimulatorModes simulatorModes, IGlobalTelemetryService globalTelemetryService, GlobalOrchestratorFromList globalOrchestrator)
        {
            _contextService = contextService;
            _simulatorModes = simulatorModes;
            _globalTelemetryService = globalTelemetryService;
            _globalOrchestrator = globalOrchestrator;

            // If the scene telemetry service becomes ready after InitializeComponent has run, this
            // handler gives activation another try.
            _globalTelemetryService.OnSceneTelemetryServiceReady += OnTelemetryServiceReady;

            _globalOrchestrator.OnBackFromSimulationEvent += OnExitSimulation;
        }

        /// <summary>
        /// The bool argument is ignored. Each consumption panel follows its own toggle's isOn
        /// state, so one handler serves both toggles as well as the initial call made with true.
        /// </summary>
        private void OnConsumptionsPanel(bool arg0)
        {
            telemetryDescriptor.ConsumptionInLetersPerHundredPanel.SetActive(telemetryDescriptor.ConsumptionInLetersPerHundredToggle.isOn);
            telemetryDescriptor.ConsumptionInKmPerLeterPanel.SetActive(telemetryDescriptor.ConsumptionInKmPerLeterToggle.isOn);
        }

        /// <summary>
        /// The cast throws if the descriptor is of another type. The root panel starts at half
        /// alpha with no raycasts or interaction, and stays that way until CheckTelemetryActivation
        /// succeeds.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            telemetryDescriptor = (HDES_PI_VehicleTelemetry)descriptor;

            if (telemetryDescriptor.RootPanel.IsNotNull())
            {
                telemetryDescriptor.RootPanel.alpha = 0.5f;
                telemetryDescriptor.RootPanel.blocksRaycasts = false;
                telemetryDescriptor.RootPanel.interactable = false;
            }

            telemetryDescriptor.ConsumptionInLetersPerHundredToggle.onValueChanged.AddListener(OnConsumptionsPanel);
            telemetryDescriptor.ConsumptionInKmPerLeterToggle.onValueChanged.AddListener(OnConsumptionsPanel);
            OnConsumptionsPanel(true);

            InitializationIndicators();
            CheckTelemetryActivation();
        }

        /// <summary>
        /// Left empty because the display is refreshed from Update rather than when the screen is
        /// shown.
        /// </summary>
        public override void ShowComponent(object screenData)
        {

        }

        /// <summary>
        /// CrossFadeAlpha(0, 0, false) hides an image at once, with no fade. Only the first
        /// available panel is prepared, in the order Car, Truck, Bus, Snowplow, Motorbike, Pickup.
        /// MineSimPanel has no branch here, so its images keep their authored alpha until they are
        /// loaded.
        /// </summary>
        private void InitializationIndicators()
        {
            telemetryDescriptor.DippedBeamImage.CrossFadeAlpha(0, 0, false);
            telemetryDescriptor.MainBeamImage.CrossFadeAlpha(0, 0, false);
            telemetryDescriptor.LeftBlinkerImage.CrossFadeAlpha(0, 0, false);
            telemetryDescriptor.RightBlinkerImage.CrossFadeAlpha(0, 0, false);

            if (telemetryDescriptor.CarPanel.Available)
            {
                LoadInitialBasicIndicatorsTelemetry(telemetryDescriptor.CarPanel.BasicIndicatorsImages);
                LoadInitialOnboardTechnologiesTelemetry(telemetryDescriptor.CarPanel.OnboardTechnologiesImages);
            }
            else if (telemetryDescriptor.TruckPanel.Available)
            {
                telemetryDescriptor.TruckPanel.OpenningBoxImage.CrossFadeAlpha(0f, 0f, false);
                telemetryDescriptor.TruckPanel.DifferentialLockImage.CrossFadeAlpha(0, 0, false);

                LoadInitialBasicIndicatorsTelemetry(telemetryDescriptor.TruckPanel.BasicIndicatorsImages);

                telemetryDescriptor.TruckPanel.DifferentialLockImage.CrossFadeAlpha(0, 0, false);

                LoadInitialOnboardTechnologiesTelemetry(telemetryDescriptor.TruckPanel.OnboardTechnologiesImages);
            }
            else if (telemetryDescriptor.BusPanel.Available)
            {
                telemetryDescriptor.BusPanel.DoorImage.CrossFadeAlpha(0, 0, false);
                telemetryDescriptor.BusPanel.RampImage.CrossFadeAlpha(0, 0, false);

                LoadInitialBasicIndicatorsTelemetry(telemetryDescriptor.BusPanel.BasicIndicatorsImages);
                LoadInitialOnboardTechnologiesTelemetry(telemetryDescriptor.BusPanel.OnboardTechnologiesImages);
            }
            else if (telemetryDescriptor.SnowplowPanel.Available)
            {
                LoadInitialBasicIndicatorsTelemetry(telemetryDescriptor.SnowplowPanel.BasicIndicatorsImages);
                LoadInitialOnboardTechnologiesTelemetry(telemetryDescriptor.SnowplowPanel.OnboardTechnologiesImages);

                telemetryDescriptor.SnowplowPanel.BeaconLightImage.CrossFadeAlpha(0, 0, false);
                telemetryDescriptor.SnowplowPanel.FloatingModeImage.CrossFadeAlpha(0, 0, false);
                telemetryDescriptor.SnowplowPanel.SpreaderSystemImage.CrossFadeAlpha(0, 0, false);
            }
            else if (telemetryDescriptor.MotorbikePanel.Available)
            {
                // The motorbike panel has no basic-indicator or full onboard-technology group, so
                // only its own images and its ABS image are hidden.
                telemetryDescriptor.MotorbikePanel.MotorFailureImage.CrossFadeAlpha(0, 0, false);
                telemetryDescriptor.MotorbikePanel.NeutralImage.CrossFadeAlpha(0, 0, false);
                telemetryDescriptor.MotorbikePanel.NoFuelImage.CrossFadeAlpha(0, 0, false);
                telemetryDescriptor.MotorbikePanel.OnboardTechnologiesImages.ABSImage.CrossFadeAlpha(0, 0, false);
            }
            else if (telemetryDescriptor.PickupPanel.Available)
            {
                LoadInitialBasicIndicatorsTelemetry(telemetryDescriptor.PickupPanel.BasicIndicatorsImages);
                LoadInitialOnboardTechnologiesTelemetry(telemetryDescriptor.PickupPanel.OnboardTechnologiesImages);

                telemetryDescriptor.PickupPanel.DifferentialBlock.CrossFadeAlpha(0, 0, false);
                telemetryDescriptor.PickupPanel.FourH.CrossFadeAlpha(0, 0, false);
                telemetryDescriptor.PickupPanel.FourL.CrossFadeAlpha(0, 0, false);
                telemetryDescriptor.PickupPanel.TwoH.CrossFadeAlpha(0, 0, false);
                telemetryDescriptor.PickupPanel.RotaryLight.CrossFadeAlpha(0, 0, false);
            }
        }

        /// <summary>
        /// Unity calls this when the component is disabled. It stops the per-frame load and puts
        /// the root panel back into the same dimmed, non-interactive state that InitializeComponent
        /// sets.
        /// </summary>
        private void OnDisable()
        {
            _telemetryEnable = false;
            if (telemetryDescriptor.RootPanel.IsNotNull())
            {
                telemetryDescriptor.RootPanel.alpha = 0.5f;
                telemetryDescriptor.RootPanel.blocksRaycasts = false;
                telemetryDescriptor.RootPanel.interactable = false;
            }
        }

        /// <summary>
        /// Runs every frame once activated. Any telemetry value that changes is therefore shown on
        /// the next frame.
        /// </summary>
        private void Update()
        {
            if (_telemetryEnable)
                LoadTelemetry();
        }

        /// <summary>
        /// Unity calls this on re-enable, so a component that was disabled and enabled again
        /// becomes active again without waiting for the service-ready event.
        /// </summary>
        private void OnEnable()
        {
            CheckTelemetryActivation();
        }

        /// <summary>
        /// Unsubscribes both events and both toggle listeners so that the services and toggles keep
        /// no callbacks to a destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            _telemetryEnable = false;

            if (_globalTelemetryService.IsNotNull())
            {
                _globalTelemetryService.OnSceneTelemetryServiceReady -= OnTelemetryServiceReady;

            }

            _globalOrchestrator.OnBackFromSimulationEvent -= OnExitSimulation;

            telemetryDescriptor.ConsumptionInKmPerLeterToggle.onValueChanged.RemoveListener(OnConsumptionsPanel);
            telemetryDescriptor.ConsumptionInLetersPerHundredToggle.onValueChanged.RemoveListener(OnConsumptionsPanel);
        }

        /// <summary>
        /// All four conditions must hold: a descriptor is set, the service exists, the service
        /// reports a subscription, and the component is enabled. In Replay mode there is one more
        /// gate. If the file named by the context variable "TelemetryFilePath" does not exist, the
        /// method returns early and the panel stays dimmed.
        /// </summary>
        private void CheckTelemetryActivation()
        {
            if (telemetryDescriptor.IsNotNull() && _globalTelemetryService.IsNotNull() &&
                _globalTelemetryService.AmSubscribedToService() && enabled)
            {

                if (_simulatorModes.Mode == Mode.Replay && !Services.Replay.ReplayFileManager.Exists(_contextService.GetVariableValue<string>("TelemetryFilePath")))
                    return;

                _telemetryEnable = true;
                if (telemetryDescriptor.RootPanel.IsNotNull())
                {
                    telemetryDescriptor.RootPanel.alpha = 1f;
                    telemetryDescriptor.RootPanel.blocksRaycasts = true;
                    telemetryDescriptor.RootPanel.interactable = true;
                }
            }
        }

        /// <summary>
        /// Writes the gear, blinkers and beam images for every vehicle type, then passes control to
        /// the loader of the first available panel.
        /// </summary>
        private void LoadTelemetry()
        {
            // Falls back to 1 when VehicleInfo is null. With a multiplier of 1, the gear formula
            // below returns the raw value unchanged, because x % 1 is never 1.
            int multiplier = 1;

            if (_globalTelemetryService.VehicleInfo.IsNotNull())
            {
                multiplier = _globalTelemetryService.VehicleInfo.multiplier;
            }

            // Negative gear values are shown as they are. Other values go through integer division
            // by the multiplier, with 1 added first when the remainder is 1. With multiplier 2:
            // raw 3 gives (3+1)/2 = 2, raw 4 gives 4/2 = 2, raw 1 gives 1, raw 0 gives 0, and raw
            // -1 is shown as "-1".
            if (_globalTelemetryService.TryGetValue(TelemetryId.GearShift, out value))
            {
                int reverseValue = (int)_globalTelemetryService.GetValue(TelemetryId.GearShift);
                bool isMultiplier = Math.Abs(reverseValue) % multiplier == 1;
                telemetryDescriptor.GearText.text = (reverseValue < 0 ? reverseValue : (isMultiplier ? reverseValue + 1 : reverseValue) / multiplier).ToString();
            }
            // A value of 1 lights only the left blinker and a value of 2 lights only the right
            // one. Any other value hides both.
            if (_globalTelemetryService.TryGetValue(TelemetryId.Indicators, out value))
            {
                telemetryDescriptor.LeftBlinkerImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.Indicators) == 1f ? 1f : 0f, 0f, false);
                telemetryDescriptor.RightBlinkerImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.Indicators) == 2f ? 1f : 0f, 0f, false);
            }
            // Any non-zero value shows the beam image and zero hides it. The same rule holds for
            // the high beam below.
            if (_globalTelemetryService.TryGetValue(TelemetryId.DipLights, out value))
                telemetryDescriptor.DippedBeamImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.DipLights) != 0 ? 1f : 0f, 0f, false);
            if (_globalTelemetryService.TryGetValue(TelemetryId.HighBeam, out value))
                telemetryDescriptor.MainBeamImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.HighBeam) != 0 ? 1f : 0f, 0f, false);

            // Only one vehicle panel is updated per frame, chosen in this order. MineSimPanel is
            // reached only when none of the six before it are available.
            if (telemetryDescriptor.CarPanel.Available)
                LoadCarTelemetry();
            else if (telemetryDescriptor.TruckPanel.Available)
                LoadTruckTelemetry();
            else if (telemetryDescriptor.BusPanel.Available)
                LoadBusTelemetry();
            else if (telemetryDescriptor.SnowplowPanel.Available)
                LoadSnowplowTelemetry();
            else if (telemetryDescriptor.MotorbikePanel.Available)
                LoadMotorbikeTelemetry();
            else if (telemetryDescriptor.PickupPanel.Available)
                LoadPickupTelemetry();
            else if (telemetryDescriptor.MineSimPanel.Available)
                LoadMineSimTelemetry();

        }

        /// <summary>
        /// ESP and ASR use three states. A value of 0 shows the plain image and 2 shows the running
        /// image, while any other value, such as 1, shows neither. The ABS image is shown only when
        /// its value is 0. None of these reads is guarded by TryGetValue.
        /// </summary>
        private void LoadOnboardTechnologiesTelemetry(HDES_PI_VehicleTelemetry.OnboardTechnologies indicators)
        {
            indicators.ESPImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.Esp) == 0f ? 1f : 0f, 0f, false);
            indicators.ESPRunningImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.Esp) == 2f ? 1f : 0f, 0f, false);
            indicators.ABSImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.Abs) != 0f ? 0f : 1f, 0f, false);
            indicators.ASRImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.Asr) == 0f ? 1f : 0f, 0f, false);
            indicators.ASRRunningImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.Asr) == 2f ? 1f : 0f, 0f, false);
        }

        /// <summary>
        /// The steering slider receives the raw SteerPosition, and the degree text is written as a
        /// side effect of that call. The two RPM fields are set only when their values exist, but
        /// speed is always read.
        /// </summary>
        private void LoadMainSlidersTelemetry(HDES_PI_VehicleTelemetry.MainSliders indicators)
        {
            indicators.DegreeRotationSlider.value = CalculateDegreeRotationValue(indicators.DegreeRotationText);
            if (_globalTelemetryService.TryGetValue(TelemetryId.RpmNormalized, out value))
                indicators.RPMSlider.value = _globalTelemetryService.GetValue(TelemetryId.RpmNormalized);
            if (_globalTelemetryService.TryGetValue(TelemetryId.MotorRotation, out value))
                indicators.RPMValueText.text = $"{_globalTelemetryService.GetValue(TelemetryId.MotorRotation):0.00}";
            indicators.SpeedSlider.value = _globalTelemetryService.GetValue(TelemetryId.VelocityNormalized);
            indicators.SpeedValueText.text = $"{_globalTelemetryService.GetValue(TelemetryId.Velocity):0.00}";
        }

        /// <summary>
        /// The belt image works the other way round from the rest: it is shown when the Belt value
        /// is 0 and hidden otherwise. Every other image lights on a non-zero value.
        /// </summary>
        private void LoadBasicIndicatorsTelemetry(HDES_PI_VehicleTelemetry.MainIndicators indicators)
        {
            indicators.WarningImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.WarningLights) != 0f ? 1f : 0f, 0f, false);
            indicators.PositionBeamImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.PositionLights) != 0f ? 1f : 0f, 0f, false);
            indicators.FrontFogImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.FrontFogLights) != 0f ? 1f : 0f, 0f, false);
            indicators.BeltImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.Belt) != 0f ? 0f : 1f, 0f, false);
            indicators.BrakeImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.HandBrake) != 0f ? 1f : 0f, 0f, false);
            indicators.WiperImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.WindshieldWipers) != 0f ? 1f : 0f, 0f, false);
        }

        /// <summary>
        /// A reduced set for the MineSim panel, with no position or fog lights. Only the handbrake
        /// read is guarded by TryGetValue.
        /// </summary>
        private void LoadBasicMSIndicatorsTelemetry(HDES_PI_VehicleTelemetry.MainMSIndicators indicators)
        {
            indicators.WarningImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.WarningLights) != 0f ? 1f : 0f, 0f, false);
            indicators.BeltImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.Belt) != 0f ? 0f : 1f, 0f, false);
            if (_globalTelemetryService.TryGetValue(TelemetryId.HandBrake, out value))
                indicators.BrakeImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.HandBrake) != 0f ? 1f : 0f, 0f, false);
            indicators.WiperImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.WindshieldWipers) != 0f ? 1f : 0f, 0f, false);
        }

        /// <summary>
        /// Hides all six basic indicator images at once, so nothing appears lit before the first
        /// telemetry frame.
        /// </summary>
        private void LoadInitialBasicIndicatorsTelemetry(HDES_PI_VehicleTelemetry.MainIndicators indicators)
        {
            indicators.WiperImage.CrossFadeAlpha(0, 0, false);
            indicators.WarningImage.CrossFadeAlpha(0, 0f, false);
            indicators.PositionBeamImage.CrossFadeAlpha(0, 0f, false);
            indicators.FrontFogImage.CrossFadeAlpha(0, 0f, false);
            indicators.BrakeImage.CrossFadeAlpha(0, 0f, false);
            indicators.BeltImage.CrossFadeAlpha(0, 0f, false);
        }

        private void LoadInitialOnboardTechnologiesTelemetry(HDES_PI_VehicleTelemetry.OnboardTechnologies indicators)
        {
            indicators.ESPImage.CrossFadeAlpha(0, 0, false);
            indicators.ESPRunningImage.CrossFadeAlpha(0, 0, false);
            indicators.ABSImage.CrossFadeAlpha(0, 0, false);
            indicators.ASRImage.CrossFadeAlpha(0, 0, false);
            indicators.ASRRunningImage.CrossFadeAlpha(0, 0, false);
        }

        /// <summary>
        /// The retarder value is printed with the default float formatting. The shovel-height text
        /// clamps negative values to 0, while the slider keeps the raw value.
        /// </summary>
        private void LoadSnowplowTelemetry()
        {
            telemetryDescriptor.SnowplowPanel.RetarderText.text = _globalTelemetryService.GetValue(TelemetryId.Retarder).ToString();

            LoadBasicIndicatorsTelemetry(telemetryDescriptor.SnowplowPanel.BasicIndicatorsImages);
            LoadOnboardTechnologiesTelemetry(telemetryDescriptor.SnowplowPanel.OnboardTechnologiesImages);

            telemetryDescriptor.SnowplowPanel.ShovelHeightSlider.value = _globalTelemetryService.GetValue(TelemetryId.ShovelHeight);
            telemetryDescriptor.SnowplowPanel.ShovelHeightText.text = $"{(_globalTelemetryService.GetValue(TelemetryId.ShovelHeight) < 0 ? 0 : _globalTelemetryService.GetValue(TelemetryId.ShovelHeight)):0.00}";

            telemetryDescriptor.SnowplowPanel.TurningShovel1Slider.value = _globalTelemetryService.GetValue(TelemetryId.LeftShovelAngle);
            telemetryDescriptor.SnowplowPanel.TurningShovel1Text.text = $"{_globalTelemetryService.GetValue(TelemetryId.LeftShovelAngle):0.00}";
            // When a second shovel slider exists, TurningShovel1Text is overwritten with
            // "left/right" at one decimal. For example, 12.345 and -3.21 give "12.3/-3.2".
            if (telemetryDescriptor.SnowplowPanel.TurningShovel2Slider.IsNotNull())
            {
                telemetryDescriptor.SnowplowPanel.TurningShovel2Slider.value = _globalTelemetryService.GetValue(TelemetryId.RightShovelAngle);
                telemetryDescriptor.SnowplowPanel.TurningShovel1Text.text = $"{_globalTelemetryService.GetValue(TelemetryId.LeftShovelAngle):0.0}" + "/" + $"{_globalTelemetryService.GetValue(TelemetryId.RightShovelAngle):0.0}";
            }

            telemetryDescriptor.SnowplowPanel.SaltSpreaderSlider.value = _globalTelemetryService.GetValue(TelemetryId.AmountOfSalt);
            telemetryDescriptor.SnowplowPanel.SaltSpreaderText.text = $"{_globalTelemetryService.GetValue(TelemetryId.AmountOfSalt):0.00}";

            telemetryDescriptor.SnowplowPanel.BeaconLightImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.RotaryLight) != 0f ? 1f : 0f, 0f, false);
            telemetryDescriptor.SnowplowPanel.FloatingModeImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.FloatingMode) != 0f ? 1f : 0f, 0f, false);
            telemetryDescriptor.SnowplowPanel.SpreaderSystemImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.SaltSpread) != 0f ? 1f : 0f, 0f, false);
        }

        /// <summary>
        /// The trailer door image fades over 0.4 seconds, while every other indicator here switches
        /// instantly.
        /// </summary>
        private void LoadTruckTelemetry()
        {
            telemetryDescriptor.TruckPanel.OpenningBoxImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.TrailerDoor) != 0f ? 1f : 0f, 0.4f, false);
            telemetryDescriptor.TruckPanel.RetarderText.text = _globalTelemetryService.GetValue(TelemetryId.Retarder).ToString();

            telemetryDescriptor.TruckPanel.DifferentialLockImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.DifferentialLock) != 0f ? 1f : 0f, 0, false);

            LoadBasicIndicatorsTelemetry(telemetryDescriptor.TruckPanel.BasicIndicatorsImages);
            LoadOnboardTechnologiesTelemetry(telemetryDescriptor.TruckPanel.OnboardTechnologiesImages);
            LoadMainSlidersTelemetry(telemetryDescriptor.TruckPanel.BasicSliders);
        }

        private void LoadBusTelemetry()
        {
            // The door image is hidden only when both the front and the back door values are 0.
            // Either door being open shows it.
            telemetryDescriptor.BusPanel.DoorImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.BusFrontDoor) == 0 && _globalTelemetryService.GetValue(TelemetryId.BusBackDoors) == 0 ? 0f : 1f, 0f, false);
            telemetryDescriptor.BusPanel.RetarderText.text = _globalTelemetryService.GetValue(TelemetryId.Retarder).ToString();
            telemetryDescriptor.BusPanel.RampImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.ExtendedRamp) != 0f ? 1f : 0f, 0, false);

            LoadBasicIndicatorsTelemetry(telemetryDescriptor.BusPanel.BasicIndicatorsImages);
            LoadOnboardTechnologiesTelemetry(telemetryDescriptor.BusPanel.OnboardTechnologiesImages);
            LoadMainSlidersTelemetry(telemetryDescriptor.BusPanel.BasicSliders);
        }

        private void LoadCarTelemetry()
        {
            LoadBasicIndicatorsTelemetry(telemetryDescriptor.CarPanel.BasicIndicatorsImages);
            LoadOnboardTechnologiesTelemetry(telemetryDescriptor.CarPanel.OnboardTechnologiesImages);
            LoadMainSlidersTelemetry(telemetryDescriptor.CarPanel.BasicSliders);
        }

        /// <summary>
        /// The neutral image lights when the raw gear value, cast to int, is 0, and it fades over
        /// 0.4 seconds. It does not use the multiplier-adjusted gear that LoadTelemetry displays.
        /// </summary>
        private void LoadMotorbikeTelemetry()
        {
            LoadMainSlidersTelemetry(telemetryDescriptor.MotorbikePanel.BasicSliders);

            telemetryDescriptor.MotorbikePanel.NeutralImage.CrossFadeAlpha((int)_globalTelemetryService.GetValue(TelemetryId.GearShift) == 0 ? 1f : 0f, 0.4f, false);

            telemetryDescriptor.MotorbikePanel.OnboardTechnologiesImages.ABSImage.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.Abs) != 0f ? 0f : 1f, 0f, false);
        }

        /// <summary>
        /// The pickup panel has no MainSliders group, so RPM is set directly here and without a
        /// TryGetValue guard. Roll and pitch sliders receive the raw values, and their texts add a
        /// degree sign.
        /// </summary>
        private void LoadPickupTelemetry()
        {
            LoadBasicIndicatorsTelemetry(telemetryDescriptor.PickupPanel.BasicIndicatorsImages);
            LoadOnboardTechnologiesTelemetry(telemetryDescriptor.PickupPanel.OnboardTechnologiesImages);

            telemetryDescriptor.PickupPanel.RPMSlider.value = _globalTelemetryService.GetValue(TelemetryId.RpmNormalized);
            telemetryDescriptor.PickupPanel.RPMValueText.text = $"{_globalTelemetryService.GetValue(TelemetryId.MotorRotation):0.00}";

            telemetryDescriptor.PickupPanel.RotaryLight.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.RotaryLight) != 0f ? 1f : 0f, 0, false);
            telemetryDescriptor.PickupPanel.TwoH.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.TwoH) != 0f ? 1f : 0f, 0, false);
            telemetryDescriptor.PickupPanel.FourH.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.FourH) != 0f ? 1f : 0f, 0, false);
            telemetryDescriptor.PickupPanel.FourL.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.FourL) != 0f ? 1f : 0f, 0, false);
            telemetryDescriptor.PickupPanel.DifferentialBlock.CrossFadeAlpha(_globalTelemetryService.GetValue(TelemetryId.DifferentialLock) != 0f ? 1f : 0f, 0, false);
            telemetryDescriptor.PickupPanel.Rolling.value = _globalTelemetryService.GetValue(TelemetryId.Rolling);
            telemetryDescriptor.PickupPanel.RollingValueText.text = $"{_globalTelemetryService.GetValue(TelemetryId.Rolling):0.00}" + "º";

            telemetryDescriptor.PickupPanel.Pitching.value = _globalTelemetryService.GetValue(TelemetryId.Pitching);
            telemetryDescriptor.PickupPanel.PitchingValueText.text = $"{_globalTelemetryService.GetValue(TelemetryId.Pitching):0.00}" + "º";
        }

        /// <summary>
        /// The retarder text is written only when TryGetValue reports a HandBrake value. It is not
        /// gated on the Retarder value itself.
        /// </summary>
        private void LoadMineSimTelemetry()
        {
            if (_globalTelemetryService.TryGetValue(TelemetryId.HandBrake, out value))
                telemetryDescriptor.MineSimPanel.RetarderText.text = _globalTelemetryService.GetValue(TelemetryId.Retarder).ToString();

            LoadBasicMSIndicatorsTelemetry(telemetryDescriptor.MineSimPanel.BasicIndicatorsImages);
            LoadMainSlidersTelemetry(telemetryDescriptor.MineSimPanel.BasicSliders);
        }

        /// <summary>
        /// Converts SteerPosition into degrees for the text but returns the raw position for the
        /// slider. Without VehicleInfo the range is ±900.
        /// </summary>
        private float CalculateDegreeRotationValue(Text degreeText)
        {
            int maxSteeringValue = 900;

            if (_globalTelemetryService.VehicleInfo.IsNotNull())
            {
                maxSteeringValue = _globalTelemetryService.VehicleInfo.steeringWheel;
            }

            float steeringValue = _globalTelemetryService.GetValue(TelemetryId.SteerPosition);

            // Maps the position to t = (s+1)/2 and then to max*2*t - max, which equals s*max. With
            // max 900 and s = 0.5: t = 0.75, then 1800*0.75 - 900 = 450, shown as "450.00º". A
            // position of -1 gives -900.
            steeringValue = (steeringValue + 1f) / 2f;
            steeringValue = maxSteeringValue * 2 * steeringValue - maxSteeringValue;

            degreeText.text = $"{steeringValue:0.00}" + "º";

            return _globalTelemetryService.GetValue(TelemetryId.SteerPosition);
        }


        /// <summary>
        /// Raised by the global telemetry service, so activation can succeed once the service
        /// reports a subscription.
        /// </summary>
        private void OnTelemetryServiceReady()
        {
            CheckTelemetryActivation();
        }

        /// <summary>
        /// Stops loading and dims the panel without disabling the component. Loading resumes only
        /// after CheckTelemetryActivation succeeds again, through OnEnable or the service-ready
        /// event.
        /// </summary>
        private void OnExitSimulation()
        {
            _telemetryEnable = false;
            if (telemetryDescriptor.RootPanel.IsNotNull())
            {
                telemetryDescriptor.RootPanel.alpha = 0.5f;
                telemetryDescriptor.RootPanel.blocksRaycasts = false;
                telemetryDescriptor.RootPanel.interactable = false;
            }
        }
    }
}
