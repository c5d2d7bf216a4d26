/*
 * Drives the lights section of a vehicle dashboard panel from data bus values. Bus changes to
 * light, ignition, engine, breakdown and vehicle info keys route into handlers that show or hide
 * indicator images. While the engine runs or the key is at 0, indicators follow the bus; otherwise
 * they are hidden. Update runs every frame: it starts or stops the blinker coroutines and swaps
 * the day/night backgrounds and the RPM sprite depending on whether any driving light is on.
 * Turning the key to 0 with the engine off first lights every indicator for two seconds.
 */
using TellaDor;
using TellaDor.Services;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using Zenject;
using VehicleDatabase;

namespace TellaDor.HUD
{
    public class TPLightsHandler : TruckPanelHandler
    {
        #region Fields
        /// <summary>
        /// Seconds between blinker toggles, so a full on/off cycle of a blinker takes 0.6 seconds.
        /// </summary>
        const float BlinkRate = 0.3f;

        /// <summary>
        /// Blinker state
        /// </summary>
        private bool _isLeftBlinking,
                _isRightBlinking,
                _isEngineRunning,
                _isLightsFailure,
                _isBus;

        /// <summary>
        /// Sprite atlas used for the RPM background sprites; it stays null until the GUI service
        /// supplies it, and every use checks for that first.
        /// </summary>
        private SpriteAtlas atlas;
        #endregion

        #region Coroutines
        /// <summary>
        /// Right blink coroutine
        /// </summary>
        private IEnumerator<float> _rightBlinkcoroutine;

        /// <summary>
        /// Left blink coroutine
        /// </summary>
        private IEnumerator<float> _LeftBlinkcoroutine;
        #endregion

        /// <summary>
        /// True while InitialAnimation holds every indicator on; CheckBlinkers does nothing during
        /// that time so blinking does not override it.
        /// </summary>
        private bool _isInitialAnimation;
        /// <summary>
        /// Suffixes swapped in RPM background sprite names, e.g. "X_Day" becomes "X_Night" when a
        /// light is on.
        /// </summary>
        private const string DaySuffix = "_Day",
            NightSuffix = "_Night";

        /// <summary>
        /// Descriptor to access the GameObjects of truck panel lights
        /// </summary>
        private HDES_TP_Lights _descLights;

        [Inject]
        private void Initialize() 
        {
            // The atlas can arrive from the return value or later through HandleOnAtlasReady;
            // whichever assigns last wins.
            atlas =  _guiService.GetSpriteAtlas("HUD_ComponentsAtlas.asset", HandleOnAtlasReady);
        }

        private void HandleOnAtlasReady(UnityEngine.Object commonAtlas) 
        {
            // Only stores the atlas; the RPM sprite picks it up on the next Update through
            // SetBackground.
            atlas = (SpriteAtlas)commonAtlas;
        }

        /// <summary>
        /// _descLights is fetched from this GameObject before the base call, since InitDict,
        /// SetInitialValues and the handlers all dereference it.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descLights = GetComponent<HDES_TP_Lights>();
            base.InitializeComponent(screen, descriptor);
        }

        #region Handler methods
        protected override void InitDict()
        {
            base.InitDict();
            // Registers each panel image under its bus key, which is what ApplyOnPanel's
            // `sprites[dataBusObject.Id]` lookup depends on; every key subscribed to ApplyOnPanel
            // is registered here.
            AddSprite(DataBusKey.BeamLights, _descLights.BeamLights);
            AddSprite(DataBusKey.FullBeamLights, _descLights.FullBeamLights);
            AddSprite(DataBusKey.FrontFogLights, _descLights.FrontFogLights);
            AddSprite(DataBusKey.RearFogLights, _descLights.RearFogLights);
            AddSprite(DataBusKey.PositionLights, _descLights.PositionLights);
            AddSprite(DataBusKey.WarningLights, _descLights.Warning);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.FrontFogLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.RearFogLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.PositionLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.WarningLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            // Breakdown is subscribed on write, not on change, so every write reaches
            // OnVehicleBreakdown even when the value is the same.
            databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.VehicleStaticInfo, SetBackgroundPanel);
        }

        /// <summary>
        /// Must remove the same handler for each key that SubscribeToBus added.
        /// </summary>
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.FrontFogLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.RearFogLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.PositionLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.WarningLights, ApplyOnPanel);
            databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.UnsubscribeOnChangeValue(DataBusKey.VehicleStaticInfo, SetBackgroundPanel);
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();

            // Vehicle 0 from the database is passed to GetValue along with the key, so the panel
            // still gets a vehicle when the bus has no VehicleStaticInfo entry.
            var probableVehicle = vehicledb.GetById(0);
            SetBackgroundPanel(new DataBusObject(DataBusKey.VehicleStaticInfo,
                GetValue(DataBusKey.VehicleStaticInfo, probableVehicle)));

            // The panel starts with every indicator hidden until the ignition or engine state
            // changes.
            ForceDisplayIndicators(false);
        }

        /// <summary>
        /// Shows each indicator from its bus value, passing the given state to GetValue with every
        /// key; the failure icon comes from the stored _isLightsFailure flag instead of the bus.
        /// </summary>
        private void DisplayIndicators(bool state)
        {
            SetActive(_descLights.BeamLights, GetValue(DataBusKey.BeamLights, state));
            SetActive(_descLights.FullBeamLights, GetValue(DataBusKey.FullBeamLights, state));
            SetActive(_descLights.FrontFogLights, GetValue(DataBusKey.FrontFogLights, state));
            SetActive(_descLights.RearFogLights, GetValue(DataBusKey.RearFogLights, state));
            SetActive(_descLights.PositionLights, GetValue(DataBusKey.PositionLights, state));
            SetActive(_descLights.Warning, GetValue(DataBusKey.WarningLights, state));
            SetActive(_descLights.LeftBlinker, GetValue(DataBusKey.LeftBlinkerLights, state));
            SetActive(_descLights.RightBlinker, GetValue(DataBusKey.RightBlinkerLights, state));
            SetActive(_descLights.lightsFailure, _isLightsFailure);
        }

        /// <summary>
        /// Sets every indicator, including both blinkers and the failure icon, to the same state,
        /// ignoring the bus.
        /// </summary>
        private void ForceDisplayIndicators(bool state)
        {
            SetActive(_descLights.BeamLights, state);
            SetActive(_descLights.FullBeamLights, state);
            SetActive(_descLights.FrontFogLights, state);
            SetActive(_descLights.RearFogLights, state);
            SetActive(_descLights.PositionLights, state);
            SetActive(_descLights.Warning, state);
            SetActive(_descLights.LeftBlinker, state);
            SetActive(_descLights.RightBlinker, state);
            SetActive(_descLights.lightsFailure, state);
        }

        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            // The cast throws if the IgnitionKey value is not an int. Only 0 and -1 lead to any
            // action; any other key value only updates _keyState.
            _keyState = (int)dataBusObject.Value;
            if (_keyState == 0 && !_isEngineRunning)
            {
                // Key at 0 with the engine off starts the two-second all-on check; key at 0 with
                // the engine running does nothing here.
                coroutineService.StartCoroutine(this, InitialAnimation(2));
            }
            else if (_keyState == -1)
            {
                ForceDisplayIndicators(false);
            }
        }

        private int _keyState = -1;
        private IEnumerator<float> InitialAnimation(float seconds)
        {
            _isInitialAnimation = true;
            ForceDisplayIndicators(true);
            yield return CoroutineUtils.WaitForSeconds(seconds);
            // If the key went back to -1 during the wait, the indicators stay as they are instead
            // of being redrawn from the bus.
            if (_keyState != -1)
                DisplayIndicators(false);
            _isInitialAnimation = false;
        }

        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;

            // Example: key -1 and engine stopping hides everything; engine starting or key not -1
            // redraws from the bus.
            if ((_keyState == -1) && !_isEngineRunning)
                ForceDisplayIndicators(false);
            else
                DisplayIndicators(false);
        }

        private void SetBackgroundPanel(DataBusObject dataBusObject)
        {
            if (dataBusObject.Value is VehicleDatabase.UserVehicleHelper)
            {
                VehicleDatabase.UserVehicleHelper probableVehicle =  dataBusObject.Value as VehicleDatabase.UserVehicleHelper;
                // _isBus is read every frame by SetBackground to choose the bus or truck central
                // panel.
                _isBus = probableVehicle.IsBus();

                if (ObjectUtil.IsNull(atlas))
                {
                    // With no atlas yet, it is requested again and the RPM sprite is left for
                    // SetBackground to update once it arrives.
                    atlas = _guiService.GetSpriteAtlas("HUD_ComponentsAtlas.asset", HandleOnAtlasReady);
                }
                else 
                {
                    LoadRPMBackground();
                }
            }
        }

        private void LoadRPMBackground() 
        {
            if (ObjectUtil.IsNull(_descLights) || ObjectUtil.IsNull(atlas))
                return;

            if (ObjectUtil.IsNotNull(_descLights.RPMBackground) && ObjectUtil.IsNotNull(_descLights.RPMBackground.sprite))
                _descLights.RPMBackground.sprite = atlas.GetSprite(_descLights.RPMBackground.sprite.name.Replace(NightSuffix, DaySuffix));
        }

        private void OnVehicleBreakdown(DataBusObject dataBusObject)
        {
            // Only acts while the panel is powered: engine running, or key at 0 with the engine
            // off.
            if (dataBusObject.Value is VehicleDynamics.Breakdown.Breakdown && (_isEngineRunning || (_keyState == 0 && !_isEngineRunning)))
            {
                // Breakdowns with any other Id are ignored and leave the failure icon unchanged.
                if (((VehicleDynamics.Breakdown.Breakdown)dataBusObject.Value).Id == VehicleDynamics.Breakdown.Id.LightsFailure)
                {
                    _isLightsFailure = ((VehicleDynamics.Breakdown.Breakdown)dataBusObject.Value).IsBrokenDown;
                    SetActive(_descLights.lightsFailure, _isLightsFailure);
                }
            }
            else
            {
                // Hides the icon without clearing _isLightsFailure, so DisplayIndicators shows it
                // again once the panel is powered.
                SetActive(_descLights.lightsFailure, false);
            }
        }

        private void Update() 
        {
            // Blinkers are checked before the background, both once per frame.
            CheckBlinkers();
            SetBackground();
        }

        private void SetBackground() 
        {
            // Only the beam, full beam, fog and position lights count; warning lights and blinkers
            // do not switch to the night background.
            var lightOn = IsAnyLightOn();

            if (ObjectUtil.IsNull(_descLights))
                return;

            if (ObjectUtil.IsNotNull(_descLights.DayBackground))
                SetActive(_descLights.DayBackground, !lightOn);

            if (ObjectUtil.IsNotNull(_descLights.NightBackground))
                SetActive(_descLights.NightBackground, lightOn);

            if (_isBus)
            {
                if (ObjectUtil.IsNotNull(_descLights.CentralPanelBus))
                    SetActive(_descLights.CentralPanelBus, true);

                if (ObjectUtil.IsNotNull(_descLights.CentralPanelTruck))
                    SetActive(_descLights.CentralPanelTruck, false);
            }
            else 
            {
                if (ObjectUtil.IsNotNull(_descLights.CentralPanelBus))
                    SetActive(_descLights.CentralPanelBus, false);

                if (ObjectUtil.IsNotNull(_descLights.CentralPanelTruck))
                    SetActive(_descLights.CentralPanelTruck, true);
            }

            if (ObjectUtil.IsNotNull(atlas) && ObjectUtil.IsNotNull(_descLights.RPMBackground) && ObjectUtil.IsNotNull(_descLights.RPMBackground.sprite)) 
            {
                // "(Clone)" is stripped first, e.g. "RPM_Day(Clone)" becomes "RPM_Day" and then
                // "RPM_Night" when a light is on.
                var spriteName = _descLights.RPMBackground.sprite.name.Replace("(Clone)", string.Empty);
                if (lightOn)
                    _descLights.RPMBackground.sprite = atlas.GetSprite(spriteName.Replace(DaySuffix, NightSuffix));
                else
                    _descLights.RPMBackground.sprite = atlas.GetSprite(spriteName.Replace(NightSuffix, DaySuffix));
            }
        }

        private bool IsAnyLightOn()
        {
            return TryRead(DataBusKey.BeamLights) || TryRead(DataBusKey.FullBeamLights) || 
                TryRead(DataBusKey.FrontFogLights) || TryRead(DataBusKey.RearFogLights) || 
                TryRead(DataBusKey.PositionLights);

        }

        /// <summary>
        /// Tries to read a boolean entry from the data bus
        /// </summary>
        /// <param name="id">Key for the boolean entry</param>
        /// <returns>boolean value or false if it fails</returns>
        private bool TryRead(DataBusKey id)
        {
            // A missing key reads as false; a present value must be a bool or the cast throws.
            return databus.TryRead(id, out var data) ? (bool)data.Value : false;
        }

        /// <summary>
        /// handles the behaviour of the blinking lights
        /// </summary>
        private void CheckBlinkers()
        {
            // Same powered condition as ApplyOnPanel, but also held off while the initial all-on
            // animation runs.
            if (!_isInitialAnimation && (_isEngineRunning || (_keyState == 0 && !_isEngineRunning)))
            {
                bool isLeftBlinkerOn = TryRead(DataBusKey.LeftBlinkerLights);
                bool isRightBlinkerOn = TryRead(DataBusKey.RightBlinkerLights);
                bool isWarningLightsOn = TryRead(DataBusKey.WarningLights);

                // Clearing the flag is how a blink coroutine is ended: its loop sees false on the
                // next pass and hides the icon.
                if (_isLeftBlinking && !(isLeftBlinkerOn || isWarningLightsOn)) _isLeftBlinking = false;
                if (_isRightBlinking && !(isRightBlinkerOn || isWarningLightsOn)) _isRightBlinking = false;

                // A new coroutine starts only when no left blink is running; LeftBlink sets
                // _isLeftBlinking itself when it runs, which stops repeat starts.
                if (isLeftBlinkerOn && !_isLeftBlinking)
                {
                    _LeftBlinkcoroutine = LeftBlink(BlinkRate);
                    coroutineService.StartCoroutine(this, _LeftBlinkcoroutine);
                }

                if (isRightBlinkerOn && !_isRightBlinking)
                {
                    _rightBlinkcoroutine = RightBlink(BlinkRate);
                    coroutineService.StartCoroutine(this, _rightBlinkcoroutine);
                }

                // stop and play new ones to synchronize both timers
                if (isWarningLightsOn && !(_isLeftBlinking && _isRightBlinking))
                {
                    // Restarting both coroutines together makes both blinkers toggle in phase;
                    // this repeats each frame until both flags are set.
                    if (ObjectUtil.IsNotNull(_LeftBlinkcoroutine)) coroutineService.StopCoroutine(this, _LeftBlinkcoroutine);
                    if (ObjectUtil.IsNotNull(_rightBlinkcoroutine)) coroutineService.StopCoroutine(this, _rightBlinkcoroutine);

                    _LeftBlinkcoroutine = LeftBlink(BlinkRate);
                    coroutineService.StartCoroutine(this, _LeftBlinkcoroutine);

                    _rightBlinkcoroutine = RightBlink(BlinkRate);
                    coroutineService.StartCoroutine(this, _rightBlinkcoroutine);
                }
            }
            else
            {
                if (_isLeftBlinking || _isRightBlinking)
                {
                    // Panel not powered or in the initial animation: any running blink is stopped
                    // and both blinker icons are hidden.
                    if (ObjectUtil.IsNotNull(_LeftBlinkcoroutine)) coroutineService.StopCoroutine(this, _LeftBlinkcoroutine);
                    if (ObjectUtil.IsNotNull(_rightBlinkcoroutine)) coroutineService.StopCoroutine(this, _rightBlinkcoroutine);

                    _isRightBlinking = false;
                    _isLeftBlinking = false;
                    SetActive(_descLights.LeftBlinker, false);
                    SetActive(_descLights.RightBlinker, false);
                }
            }
        }

        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            if (_isEngineRunning || (_keyState == 0 && !_isEngineRunning))
            {
                base.ApplyOnPanel(dataBusObject);
            }
            else
            {
                // Hides every image registered for this key in InitDict, whatever the bus value
                // is.
                foreach (UnityEngine.UI.Image components in sprites[dataBusObject.Id])
                {
                    SetActive(components, false);
                }
            }
        }

        private IEnumerator<float> LeftBlink(float blinkRate)
        {
            bool lastStatus = false;
            // Starts from off and then toggles on, off, on every blinkRate seconds while the flag
            // stays true.
            SetActive(_descLights.LeftBlinker, false);
            _isLeftBlinking = true;
            while (_isLeftBlinking)
            {
                lastStatus = !lastStatus;
                SetActive(_descLights.LeftBlinker, lastStatus);
                yield return CoroutineUtils.WaitForSeconds(blinkRate);
            }
            // Reached only when the flag is cleared from outside; the icon is left hidden.
            SetActive(_descLights.LeftBlinker, false);
        }

        private IEnumerator<float> RightBlink(float blinkRate)
        {
            bool lastStatus = false;
            SetActive(_descLights.RightBlinker, false);
            // Mirrors LeftBlink using the right-hand flag and icon.
            _isRightBlinking = true;

            while (_isRightBlinking)
            {
                lastStatus = !lastStatus;
                SetActive(_descLights.RightBlinker, lastStatus);
                yield return CoroutineUtils.WaitForSeconds(blinkRate);
            }
            SetActive(_descLights.RightBlinker, false);
        }

        /// <summary>
        /// Ensures that the coproutines are null and not accessed after destruction of the object
        /// </summary>
        private void OnDestroy()
        {
            // The stored enumerators are dropped so nothing keeps using them after destruction.
            StopAllCoroutines();
            _LeftBlinkcoroutine = null;
            _rightBlinkcoroutine = null;
        }
        #endregion
    }
}
