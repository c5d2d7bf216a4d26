/*
 * Drives the speed limiter and cruise control indicators of a truck panel from two sources: mode
 * and status events of the vehicle's speed control device, and DataBus values for engine running,
 * ignition key, target speed and the over-limit flag. Each handler stores its value in a field and
 * then calls SetControlDevice, which rebuilds the whole display from the cached state. Preselected
 * status makes the icon for the current mode blink through a coroutine. Active status shows a
 * steady icon with the target speed on LED digits. Deactive status, or an engine that is off,
 * clears everything. Device events are hooked once the vehicle is ready and unhooked in
 * FinalizeInScene.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Represents the control behaviour of special on-board technology devices in a truck simulator.
    /// </summary>
    public class HCOM_TP_OnboardTechnology : TruckPanelHandler, IFinalizeInScene
    {
        /// <summary>
        /// Reference to the descriptor field for onboard technology.
        /// </summary>
        private HDES_TP_OnboardTechnology _descOnboardTechnology;

        /// <summary>
        /// The current target speed of the vehicle in kilometers per hour.
        /// </summary>
        private float _targetSpeedInKmH;

        /// <summary>
        /// Indicates whether the engine is currently running.
        /// </summary>
        private bool _isEngineRunning;

        /// <summary>
        /// Shared flag to display when the vehicle currently exceeds the limit or the set speed of the device.
        /// </summary>
        private bool _isExceedSpeedLimit;

        /// <summary>
        /// The current mode of the on-board technology device.
        /// </summary>
        private SpeedControlDevice.Mode _currentMode;

        /// <summary>
        /// The current status of the on-board technology device.
        /// </summary>
        private SpeedControlDevice.Status _currentStatus;

        /// <summary>
        /// The blinking rate of the icon representing the preselected speeds of the device.
        /// </summary>
        private const float BlinkRate = 0.3f;

        /// <summary>
        /// Indicates whether the preselection feature for the Speed Limiter is enabled or not.
        /// </summary>
        private bool _isPreselectedSpeedLimiter;

        /// <summary>
        /// Indicates whether the preselection feature for the Cruise Control is enabled or not.
        /// </summary>
        private bool _isPreselectedCruiseControl;

        /// <summary>
        /// Handle of the running limiter blink coroutine, kept so another state change can stop it.
        /// </summary>
        private IEnumerator<float> limiterCoroutine;
        /// <summary>
        /// Handle of the running cruise control blink coroutine, kept so another state change can
        /// stop it.
        /// </summary>
        private IEnumerator<float> cruiseControlCoroutine;
        /// <summary>
        /// Stays null until OnVehicleReady runs, and FinalizeInScene uses it to tell whether device
        /// events were ever hooked.
        /// </summary>
        private IVehicle vehicleQuery = null;
        /// <summary>
        /// Taken from the vehicle's interior components, and may stay null if the vehicle has no
        /// such component.
        /// </summary>
        private ISpeedControlDevice speedControlDevice;

        #region HComponent Methods

        /// <summary>
        /// Initializes the HCOM_TP_OnboardTechnology component with required dependencies.
        /// </summary>
        /// <param name="orchestrator">The orchestrator service used for scene lifecycle management.</param>
        [Inject]
        private void Init(IOrchestrator orchestrator)
        {
            // The device can only be queried after the vehicle exists, so its events are hooked in
            // the OnVehicleReady callback rather than here.
            ioc.SubscribeVehicleReady(OnVehicleReady);
            SubscribeToFlow(orchestrator);
        }

        /// <summary>
        /// Subscribes this component to the in-scene finalization flow via the orchestrator.
        /// </summary>
        /// <param name="orchestrator">The orchestrator service used for scene lifecycle management.</param>
        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeFinalizeInScene(this);
        }

        

        /// <summary>
        /// Finalizes the on-board technology panel within the current scene.
        /// </summary>
        public void FinalizeInScene()
        {
            // Both checks are needed: without a ready vehicle or a device, OnVehicleReady hooked
            // nothing, so there is nothing to remove.
            if (vehicleQuery != null && speedControlDevice != null)
            {
                speedControlDevice.OnModeChanged -= OnModeChanged;
                speedControlDevice.OnStatusChanged -= OnStatusChanged;
            }
        }

        /// <summary>
        /// Caches the vehicle dynamics and its speed control device, then hooks its mode and status
        /// events, and does nothing further when the device is missing.
        /// </summary>
        private void OnVehicleReady()
        {
            vehicleQuery = ioc.MainVehicle.Dynamics;
            speedControlDevice = vehicleQuery.GetInteriorComponent<ISpeedControlDevice>();
            if (ObjectUtil.IsNull(speedControlDevice)) return;
            speedControlDevice.OnModeChanged += OnModeChanged;
            speedControlDevice.OnStatusChanged += OnStatusChanged;
        }
        
        /// <summary>
        /// Initializes the Onboard Technology truck panel handler.
        /// </summary>
        /// <param name="hScreen">The TP screen associated with this component.</param>
        /// <param name="descriptor">The component descriptor containing configuration data.</param>
        public override void InitializeComponent(IHScreen hScreen, IHComponentDescriptor descriptor)
        {
            _descOnboardTechnology = GetComponent<HDES_TP_OnboardTechnology>();
            base.InitializeComponent(hScreen, descriptor);
        }

        /// <summary>
        /// Initializes the dictionary used to store object references.
        /// </summary>
        protected override void InitDict()
        {
            base.InitDict();


            // Registers the start-up art image under the IsAutomatic key in the sprite dictionary
            // built by the base class.
            AddSprite(DataBusKey.IsAutomatic, _descOnboardTechnology.TempomatArtImage);
        }

        #endregion

        #region DataBus Methods

        #region Subscribing Methods

        /// <summary>
        /// Subscribes to the events of the DataBus.
        /// </summary>
        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            // Every handler below stores its value and then refreshes the display, so the order in
            // which these values arrive does not matter.
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.SubscribeOnChangeValue(DataBusKey.TargetSpeedInKmH, SetTargetSpeedInKmH);
            databus.SubscribeOnChangeValue(DataBusKey.IsTriyingMoveFasterThanSpeedLimit, SetMoveFasterThanSpeedLimit);
        }

        #endregion

        /// <summary>
        /// Caches the device mode and redraws, with the key-position override off, so the engine
        /// must be running for anything to show.
        /// </summary>
        private void OnModeChanged()
        {
            _currentMode = speedControlDevice.CurrentMode;
            SetControlDevice(false);
        }
        private void OnStatusChanged()
        {
            _currentStatus = speedControlDevice.CurrentStatus;
            SetControlDevice(false);
        }

        
        /// <summary>
        /// Recomputes every indicator from the cached fields. StartPositionKey lets the ignition
        /// animation show the device state while the engine is still off. Any other caller passes
        /// false, so with the engine off all indicators are cleared.
        /// </summary>
        private void SetControlDevice(bool StartPositionKey)
        {
            if (_isEngineRunning || StartPositionKey)
            {
                if (_currentStatus == SpeedControlDevice.Status.Preselected)
                {
                    // In preselection, neither speed readout is shown. Only the icon of the
                    // selected mode blinks.
                    ShutOffKilometer(_descOnboardTechnology.LimiterSpeed);
                    ShutOffKilometer(_descOnboardTechnology.CruiseControlSpeed);

                    if (_currentMode == SpeedControlDevice.Mode.SpeedLimiter)
                    {
                        // Switching the preselection from cruise control to limiter stops the
                        // cruise blink and hides its icon, so only one icon ever blinks.
                        if (_isPreselectedCruiseControl)
                        {
                            if (ObjectUtil.IsNotNull(cruiseControlCoroutine))
                                coroutineService.StopCoroutine(this, cruiseControlCoroutine);
                            _isPreselectedCruiseControl = false;
                            SetActive(_descOnboardTechnology.CruiseControlImage, false);
                        }

                        // The flag is true while a limiter blink is running, so repeated refreshes
                        // during preselection do not start a second coroutine.
                        if (!_isPreselectedSpeedLimiter)
                        {
                            limiterCoroutine =
                                coroutineService.StartCoroutine(this, PreselectSpeedLimiter(BlinkRate));
                        }
                    }
                    else if (_currentMode == SpeedControlDevice.Mode.CruiseControl)
                    {
                        if (_isPreselectedSpeedLimiter)
                        {
                            if (ObjectUtil.IsNotNull(limiterCoroutine))
                                coroutineService.StopCoroutine(this, limiterCoroutine);
                            _isPreselectedSpeedLimiter = false;
                            SetActive(_descOnboardTechnology.LimiterImage, false);
                        }

                        if (!_isPreselectedCruiseControl)
                        {
                            cruiseControlCoroutine =
                                coroutineService.StartCoroutine(this, PreselectCruiseSpeed(BlinkRate));
                        }
                    }
                }
                else if (_currentStatus == SpeedControlDevice.Status.Active)
                {
                    // Clears any blinking and both readouts first, then lights only the active
                    // mode's icon and digits.
                    ShutOffControlDevice();

                    if (_currentMode == SpeedControlDevice.Mode.SpeedLimiter)
                    {
                        // The limiter icon turns red while the DataBus reports a push past the
                        // limit and white otherwise. SetControlDevice re-runs on every change of
                        // that flag.
                        if (_isExceedSpeedLimit)
                            SetWarningColor(_descOnboardTechnology.LimiterImage, true);
                        else
                            SetWarningColor(_descOnboardTechnology.LimiterImage, false);
                        SetActive(_descOnboardTechnology.LimiterImage, true);
                        // Shows the cached target speed. For example, 85 km/h lights unit digit 5
                        // and ten digit 8.
                        SetKilometer(_descOnboardTechnology.LimiterSpeed, _targetSpeedInKmH);
                    }
                    else if (_currentMode == SpeedControlDevice.Mode.CruiseControl)
                    {
                        SetActive(_descOnboardTechnology.CruiseControlImage, true);
                        SetKilometer(_descOnboardTechnology.CruiseControlSpeed, _targetSpeedInKmH);
                    }
                }
                else if (_currentStatus == SpeedControlDevice.Status.Deactive)
                {
                    ShutOffControlDevice();
                }
            }
            else
            {
                // Engine off and no key-position override, so every indicator goes dark.
                ShutOffControlDevice();
            }
        }


        /// <summary>
        /// The DataBus value is cast straight to bool, so this key must carry a boolean.
        /// </summary>
        private void SetMoveFasterThanSpeedLimit(DataBusObject dataBusObject)
        {
            _isExceedSpeedLimit = (bool)dataBusObject.Value;
            SetControlDevice(false);
        }

        /// <summary>
        /// Stops both blink coroutines and resets both preselection flags together. A later
        /// Preselected status can then start a fresh blink.
        /// </summary>
        private void ShutOffControlDevice()
        {
            if (ObjectUtil.IsNotNull(cruiseControlCoroutine))
                coroutineService.StopCoroutine(this, cruiseControlCoroutine);
            if (ObjectUtil.IsNotNull(limiterCoroutine))
                coroutineService.StopCoroutine(this, limiterCoroutine);
            _isPreselectedSpeedLimiter = false;
            _isPreselectedCruiseControl = false;
            SetActive(_descOnboardTechnology.LimiterImage, false);
            SetActive(_descOnboardTechnology.CruiseControlImage, false);
            ShutOffKilometer(_descOnboardTechnology.LimiterSpeed);
            ShutOffKilometer(_descOnboardTechnology.CruiseControlSpeed);
        }

        #region Unsubscribing Methods

        /// <summary>
        /// Unsubscribes from the events of the DataBus.
        /// </summary>
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.TargetSpeedInKmH, SetTargetSpeedInKmH);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.IsTriyingMoveFasterThanSpeedLimit, SetMoveFasterThanSpeedLimit);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            // Stops every coroutine this component started, including the blink loops and the
            // start-up animation.
            coroutineService.StopAllCoroutines(this);
        }

        #endregion

        /// <summary>
        /// Handles ignition key changes. The start-up sequence runs only when the key reads 0 while
        /// the engine is off.
        /// </summary>
        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            var keyState = (int)dataBusObject.Value;

            if (keyState == 0 && !_isEngineRunning)
            {
                // Shows the start-up art image for 2 seconds while the key is in this position.
                coroutineService.StartCoroutine(this, InitialAnimation(2f));

                // Reads the current target speed through GetValue, with the cached value as the
                // second argument, and unwraps it to a float.
                _targetSpeedInKmH = (float)new DataBusObject(DataBusKey.TargetSpeedInKmH,
                    GetValue(DataBusKey.TargetSpeedInKmH, _targetSpeedInKmH)).Value;

                // Passing true bypasses the engine check, so the device state is drawn even though
                // the engine is not running yet.
                SetControlDevice(true);
            }
        }

        /// <summary>
        /// Shows the art image, waits the given number of seconds, then hides it again.
        /// </summary>
        private IEnumerator<float> InitialAnimation(float seconds)
        {
            SetActive(_descOnboardTechnology.TempomatArtImage, true);

            yield return CoroutineUtils.WaitForSeconds(seconds);

            SetActive(_descOnboardTechnology.TempomatArtImage, false);
        }

        /// <summary>
        /// Sets the initial values for the on-board technology panel.
        /// </summary>
        protected override void SetInitialValues()
        {
            base.SetInitialValues();

            // The target speed is zeroed before the DataBus read, so the cached value handed to
            // GetValue starts at 0.
            _targetSpeedInKmH = 0f;
            SetTargetSpeedInKmH(new DataBusObject(DataBusKey.TargetSpeedInKmH,
                GetValue(DataBusKey.TargetSpeedInKmH, _targetSpeedInKmH)));
            // The device starts with no mode and Deactive status, so no mode branch in
            // SetControlDevice can match until the device reports otherwise.
            _currentMode = SpeedControlDevice.Mode.None;
            _currentStatus = SpeedControlDevice.Status.Deactive;
            // This runs after mode and status are reset. Its refresh sees the engine off and
            // clears every indicator, whatever the earlier SetTargetSpeedInKmH call drew.
            IsEngineRunning(new DataBusObject(DataBusKey.EngineRunning, false));
            SetActive(_descOnboardTechnology.TempomatArtImage, false);
        }

        #region Set Methods

        /// <summary>
        /// Stores the engine flag, then refreshes the target speed. That refresh also redraws the
        /// panel for the new engine state.
        /// </summary>
        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
            // The object is built with the TargetSpeedInKmH key, so SetTargetSpeedInKmH accepts
            // the value it carries.
            SetTargetSpeedInKmH(new DataBusObject(DataBusKey.TargetSpeedInKmH,
                GetValue(DataBusKey.TargetSpeedInKmH, _targetSpeedInKmH)));
        }

        private void SetTargetSpeedInKmH(DataBusObject data)
        {
            // Only accepts the value if the object is keyed as the target speed. Any other key
            // keeps the cached speed, and the display is still redrawn.
            _targetSpeedInKmH = data.Id.Equals(DataBusKey.TargetSpeedInKmH) ? (float)data.Value : _targetSpeedInKmH;

            SetControlDevice(false);
        }

        /// <summary>
        /// Sets the given Value on the given int indicator.
        /// </summary>
        private void SetKilometer(AbstractHComponentDescriptor.LedKilometer ledKilometer, float kilometer)
        {
            // The speed is truncated to an integer, and its absolute value is used. For 123.7, the
            // unit digit is 3 and ten becomes 12.
            int unit = Math.Abs((int)kilometer) % 10;
            int ten = Math.Abs((int)kilometer) / 10;
            // Despite its name, hundred holds the tens digit: 12 % 10 = 2.
            int hundred = Math.Abs(ten) % 10;
            ten = Math.Abs(ten) / 10;
            // Despite its name, thousand holds the hundreds digit. For 123, ten becomes 1 and
            // thousand = 1, so speeds up to 999 fit the three LED groups.
            int thousand = Math.Abs(ten) % 10;

            // The unit sprite is optional, and it is lit only for a positive speed.
            if (ledKilometer.KilometerUnit != null)
                SetActive(ledKilometer.KilometerUnit, kilometer > 0);

            // Lights exactly one sprite per group, the one whose index equals the digit. If a
            // group has fewer than ten sprites, a larger digit lights none.
            for (int i = 0; i < ledKilometer.NumbersHundred.Length; i++)
            {
                SetActive(ledKilometer.NumbersHundred[i], i == thousand);
            }

            for (int i = 0; i < ledKilometer.NumbersTen.Length; i++)
            {
                SetActive(ledKilometer.NumbersTen[i], i == hundred);
            }

            for (int i = 0; i < ledKilometer.NumbersUnit.Length; i++)
            {
                SetActive(ledKilometer.NumbersUnit[i], i == unit);
            }
        }

        /// <summary>
        /// Turns off the unit sprite and every digit sprite in all three groups.
        /// </summary>
        private void ShutOffKilometer(AbstractHComponentDescriptor.LedKilometer ledKilometer)
        {
            if (ledKilometer.KilometerUnit != null)
                SetActive(ledKilometer.KilometerUnit, false);

            foreach (var sprite in ledKilometer.NumbersHundred)
            {
                SetActive(sprite, false);
            }

            foreach (var sprite in ledKilometer.NumbersTen)
            {
                SetActive(sprite, false);
            }

            foreach (var sprite in ledKilometer.NumbersUnit)
            {
                SetActive(sprite, false);
            }
        }

        /// <summary>
        /// Sets the given color to the indicator.
        /// </summary>
        public void SetWarningColor(Image sprite, bool on)
        {
            // Red marks a speed over the limit, and white is the normal colour.
            if (on)
                sprite.color = Color.red;
            else
                sprite.color = Color.white;
        }

        /// <summary>
        /// Raises the preselection flag itself, then toggles the limiter icon every _blinkRate
        /// seconds (0.3 s here) while the flag stays true.
        /// </summary>
        private IEnumerator<float> PreselectSpeedLimiter(float _blinkRate)
        {
            var lastStatus = false;
            _isPreselectedSpeedLimiter = true;
            SetActive(_descOnboardTechnology.LimiterImage, false);

            // Setting the flag to false from outside ends the loop after the current wait, and the
            // icon is then hidden.
            while (_isPreselectedSpeedLimiter)
            {
                lastStatus = !lastStatus;
                SetActive(_descOnboardTechnology.LimiterImage, lastStatus);

                yield return CoroutineUtils.WaitForSeconds(_blinkRate);
            }

            SetActive(_descOnboardTechnology.LimiterImage, false);
        }

        /// <summary>
        /// The cruise control version of the blink loop, with its own flag and icon, so the two
        /// modes can be stopped independently.
        /// </summary>
        private IEnumerator<float> PreselectCruiseSpeed(float _blinkRate)
        {
            var lastStatus = false;
            _isPreselectedCruiseControl = true;
            SetActive(_descOnboardTechnology.CruiseControlImage, false);

            while (_isPreselectedCruiseControl)
            {
                lastStatus = !lastStatus;
                SetActive(_descOnboardTechnology.CruiseControlImage, lastStatus);

                yield return CoroutineUtils.WaitForSeconds(_blinkRate);
            }

            SetActive(_descOnboardTechnology.CruiseControlImage, false);
        }

        #endregion

        #endregion
    }
}
