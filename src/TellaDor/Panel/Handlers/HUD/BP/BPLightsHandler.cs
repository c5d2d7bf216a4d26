/*
 * Drives a bike dashboard's beam, blinker and warning indicators and swaps day and night sprites
 * from data bus values. Bus subscriptions send beam and warning changes to ApplyOnPanel, ignition
 * key changes to IndicatorsAnimation and engine state to IsEngineRunning. These handlers share
 * _isEngineRunning and _isContact, which decide whether indicators show or are blanked. Update
 * polls the blinker and warning flags every frame, starting LeftBlink and RightBlink coroutines
 * that toggle until their flag is cleared. IndicatorsAnimation reads ignitionController, which is
 * assigned only in onServiceReady, so the vehicle-ready callback has to run before the first key
 * change arrives.
 */
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    public class BPLightsHandler : TruckPanelHandler
    {
        #region Attributes

        /// <summary>
        /// Seconds each blinker stays on or off between toggles, so one full on-off cycle takes 0.6
        /// s.
        /// </summary>
        private const float BlinkRate = 0.3f;

        /// <summary>
        /// Set true by a running blink coroutine and cleared by CheckBlinkers; each coroutine loops
        /// while its flag is true.
        /// </summary>
        private bool _isLeftBlinking;
        private bool _isRightBlinking;

        [Inject]
        private IVehicleService vehicleService;

        private IVehicle vehicleQuery;

        /// <summary>
        /// Latest EngineRunning bus value; together with _isContact it gates ApplyOnPanel.
        /// </summary>
        private bool _isEngineRunning;
        /// <summary>
        /// Set true when the ignition key reaches state 0 and false at state -1.
        /// </summary>
        private bool _isContact;
        private bool _isLightsFailure;

        protected HDES_BP_Lights _descLightsBike;
        private IIgnitionController ignitionController;

        #endregion

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descLightsBike = GetComponent<HDES_BP_Lights>();
            vehicleService.SubscribeVehicleReady(onServiceReady);
            base.InitializeComponent(screen, descriptor);
        }

        private void onServiceReady()
        {
            // Caches the main vehicle's dynamics and its ignition controller, whose IsBlocked flag
            // IndicatorsAnimation and InitialAnimation check.
            vehicleQuery = vehicleService.MainVehicle.Dynamics;
            ignitionController = vehicleQuery.GetInteriorComponent<IIgnitionController>();
        }


        protected override void InitDict()
        {
            base.InitDict();
            // ApplyOnPanel ignores any id missing from sprites, so a subscribed key acts only if
            // it is registered here or in base.InitDict.
            AddSprite(DataBusKey.FullBeamLights, _descLightsBike.BeamLights);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.SubscribeOnChangeValue(DataBusKey.WarningLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.WarningLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            DisplayIndicators(false);
        }

        private void DisplayIndicators(bool state)
        {
            SetActive(_descLightsBike.BeamLights, GetValue(DataBusKey.FullBeamLights, state));
            SetActive(_descLightsBike.LeftBlinker, GetValue(DataBusKey.LeftBlinkerLights, state));
            SetActive(_descLightsBike.RightBlinker, GetValue(DataBusKey.RightBlinkerLights, state));
        }

        /// <summary>
        /// Ignores the bus and sets all three sprites to the given state; used for the startup lamp
        /// test and to blank everything.
        /// </summary>
        private void ForceDisplayIndicators(bool state)
        {
            SetActive(_descLightsBike.BeamLights, state);
            SetActive(_descLightsBike.LeftBlinker, state);
            SetActive(_descLightsBike.RightBlinker, state);
        }


        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            // Only two key states act: 0 switches contact on and -1 switches it off; other values
            // change nothing.
            var keyState = (int) dataBusObject.Value;

            // While ignition is blocked, key changes are dropped entirely, so _isContact keeps its
            // previous value.
            if (ignitionController.IsBlocked) return;

            if (keyState == 0)
            {
                // With the engine off, any running startup animation is stopped before a new one
                // starts, so two never overlap.
                if (!_isEngineRunning)
                {
                    if (ObjectUtil.IsNotNull(_initialAnimation))
                        coroutineService.StopCoroutine(this, _initialAnimation);

                    _initialAnimation = coroutineService.StartCoroutine(this, InitialAnimation(_soundTime));
                }
                else
                {
                    // With the engine already running, the lamp test is skipped and sprites follow
                    // their bus values.
                    DisplayIndicators(true);
                }

                _isContact = true;
            }
            else if (keyState == -1)
            {
                _isContact = false;
                ForceDisplayIndicators(false);
            }
        }

        private float _soundTime = 3.56f;


        IEnumerator<float> _initialAnimation;

        /// <summary>
        /// Lights all indicators, then adds Time.deltaTime each frame; at 60 fps about 214 frames
        /// reach 3.56 s. It ends early if ignition becomes blocked, and either way finishes with
        /// DisplayIndicators(false).
        /// </summary>
        IEnumerator<float> InitialAnimation(float seconds)
        {
            float elapsedTime = 0;
            ForceDisplayIndicators(true);
            while (!ignitionController.IsBlocked && elapsedTime < seconds)
            {
                elapsedTime += Time.deltaTime;
                yield return CoroutineUtils.WaitForTheNextFrame();
            }

            DisplayIndicators(false);
        }

        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool) dataBusObject.Value;

            // Stopping the engine blanks all three indicators but leaves _isContact as it was.
            if (!_isEngineRunning)
            {
                ForceDisplayIndicators(false);
            }
        }

        /// <summary>
        /// Blinkers and background are polled every frame instead of being driven by bus change
        /// events.
        /// </summary>
        private void Update()
        {
            CheckBlinkers();
            SetBackground();
        }

        private void SetBackground()
        {
            // Night sprites show while BeamLights reads true; a key with no value yet counts as
            // off.
            bool isAnyLightOn = IsAnyLightOn();
            SetActive(_descLightsBike.DayBackground, !isAnyLightOn);
            SetActive(_descLightsBike.NightBackground, isAnyLightOn);
            SetActive(_descLightsBike.DayFuelNeedle, !isAnyLightOn);
            SetActive(_descLightsBike.NightFuelNeedle, isAnyLightOn);
        }

        private bool IsAnyLightOn()
        {
            return TryRead(DataBusKey.BeamLights);
        }

        private bool TryRead(DataBusKey id)
        {
            // False when the bus has no entry for the id; otherwise the stored value is cast to
            // bool.
            return databus.TryRead(id, out var data) && (bool) data.Value;
        }

        private void CheckBlinkers()
        {
            bool isLeftBlinkerLightsOn = TryRead(DataBusKey.LeftBlinkerLights);
            bool isRightBlinkerLightsOn = TryRead(DataBusKey.RightBlinkerLights);
            bool isWarningLightsOn = TryRead(DataBusKey.WarningLights);

            // While warning lights are on, both sides blink and neither flag is cleared here, even
            // if the blinker keys are off.
            if (isWarningLightsOn)
            {
                // The flag, which the coroutine sets itself, keeps a new coroutine from being
                // started on every frame.
                if (!_isLeftBlinking) coroutineService.StartCoroutine(this, LeftBlink(BlinkRate));
                if (!_isRightBlinking) coroutineService.StartCoroutine(this, RightBlink(BlinkRate));
            }
            else
            {
                // Once warning lights are off, a side stops blinking only if its own blinker key
                // is also off.
                if (_isLeftBlinking && !isLeftBlinkerLightsOn) _isLeftBlinking = false;

                if (_isRightBlinking && !isRightBlinkerLightsOn) _isRightBlinking = false;

                if (isLeftBlinkerLightsOn && !_isLeftBlinking)
                    coroutineService.StartCoroutine(this, LeftBlink(BlinkRate));

                if (isRightBlinkerLightsOn && !_isRightBlinking)
                    coroutineService.StartCoroutine(this, RightBlink(BlinkRate));
            }
        }

        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            if (!sprites.ContainsKey(dataBusObject.Id)) return;

            // Without a running engine or contact, every sprite for this id is hidden whatever the
            // value.
            if (_isEngineRunning || _isContact)
            {
                base.ApplyOnPanel(dataBusObject);
            }
            else
            {
                foreach (Image img in sprites[dataBusObject.Id])
                {
                    SetActive(img, false);
                }
            }
        }

        /// <summary>
        /// Starts with the sprite off, then toggles every blinkRate seconds. The flag is checked
        /// only after each wait, so stopping can lag by up to blinkRate, and the sprite is left off
        /// at the end.
        /// </summary>
        IEnumerator<float> LeftBlink(float blinkRate)
        {
            bool lastStatus = false;

            SetActive(_descLightsBike.LeftBlinker, false);
            _isLeftBlinking = true;
            while (_isLeftBlinking)
            {
                lastStatus = !lastStatus;
                SetActive(_descLightsBike.LeftBlinker, lastStatus);
                yield return CoroutineUtils.WaitForSeconds(blinkRate);
            }

            SetActive(_descLightsBike.LeftBlinker, false);
        }

        /// <summary>
        /// Right-side counterpart of LeftBlink, controlled by _isRightBlinking.
        /// </summary>
        IEnumerator<float> RightBlink(float blinkRate)
        {
            bool lastStatus = false;

            SetActive(_descLightsBike.RightBlinker, false);
            _isRightBlinking = true;
            while (_isRightBlinking)
            {
                lastStatus = !lastStatus;
                SetActive(_descLightsBike.RightBlinker, lastStatus);
                yield return CoroutineUtils.WaitForSeconds(blinkRate);
            }

            SetActive(_descLightsBike.RightBlinker, false);
        }
    }
}
