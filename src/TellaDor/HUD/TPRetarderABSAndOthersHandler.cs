/*
 * Shows or hides dashboard warning images (ASR, ABS, ESP, handbrake, retarder levels, differential
 * lock, stop requests, tire pressure, stability sensor, belt, wiper, locked doors and breakdown
 * lamps) from data bus values, input events, the wiper manager and the main vehicle's door and
 * ramp components. Most handlers change images only while the engine is running or the key state
 * is 0, and hide them otherwise. Key state 0 with the engine off runs a two-second lamp test
 * before real values are drawn. Starting or stopping the engine redraws the whole panel through
 * DisplayIndicators or ForceDisplayIndicators, and cached flags let that redraw restore lamps
 * whose events arrived while the panel was dark. Inject must run before InitializeComponent, which
 * reads inputService and vehicleService.
 */
using System.Collections;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine.UI;
using VehicleDatabase;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using Zenject;

namespace TellaDor.HUD
{
    public class TPRetarderABSAndOthersHandler : TruckPanelHandler
    {
        /// <summary>
        /// May be null; every use is guarded, and without it the wiper lamp falls back to the
        /// default passed to DisplayIndicators.
        /// </summary>
        private IVehicleWiperManager wiperManager;
        private IInputService inputService;
        private IVehicleService vehicleService;
        /// <summary>
        /// Kept so UnsubscribeToDoorAndRampInput removes the handler from the same instance it was
        /// added to.
        /// </summary>
        private IDoorCollection doorsOfMainVehicle;
        private IRampControl rampOfMainVehicle;

        /// <summary>
        /// Set only by IsEngineRunning; together with _keyState == 0 it opens the gate that almost
        /// every handler checks before lighting a lamp.
        /// </summary>
        private bool _isEngineRunning;
        //Al activar el panel se miran los estados iniciales de las variables. Posteriormente recibiremos notificaciones por cada cambio de estado
        private bool initialStateBelt; //activado cinturon true
        private bool _isBus;
        /// <summary>
        /// Input action id used in every belt-related call on inputService; the same id is read
        /// back through GetActionId in BeltEvent.
        /// </summary>
        private const int actionBelt = 32;
        
        private int currentVehicleBreakdown = -1; //-1 no hay averia activa, 0 wheel, 1 punction, 2 suspension, 10 clutch

        /// <summary>
        /// Cached by OnVehicleBreakdown so DisplayIndicators can restore the brake and steering
        /// lamps on a full redraw.
        /// </summary>
        private bool serviceBrakeState = false;
        private bool steeringSystemState = false;

        /// <summary>
        /// Filled by Zenject before the component is initialized.
        /// </summary>
        [Inject]
        public void Inject(IVehicleWiperManager wiperManager, IInputService inputService, IVehicleService vehicleService)
        {
            this.wiperManager = wiperManager;
            this.inputService = inputService;
            this.vehicleService = vehicleService;
        }

        /// <summary>
        /// Reads the door and ramp components of the main vehicle as it is at initialization;
        /// either may be null, in which case that failure lamp never flashes.
        /// </summary>
        void SubscribeToDoorAndRampInput()
        {
            doorsOfMainVehicle = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IDoorCollection>();
            if (doorsOfMainVehicle.IsNotNull()) doorsOfMainVehicle.OnCloseFailed += OnCloseDoorFailed;
            
            rampOfMainVehicle = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IRampControl>();
            if (rampOfMainVehicle.IsNotNull()) rampOfMainVehicle.OnRetractingFailed += onRetractingFailed;
        }

        /// <summary>
        /// Null checks mirror the subscribe side, so a missing component is skipped on both.
        /// </summary>
        void UnsubscribeToDoorAndRampInput()
        {
            if (doorsOfMainVehicle.IsNotNull()) doorsOfMainVehicle.OnCloseFailed -= OnCloseDoorFailed;
            if (rampOfMainVehicle.IsNotNull()) rampOfMainVehicle.OnRetractingFailed -= onRetractingFailed;
        }

        /// <summary>
        /// Stops both kinds of coroutine the panel may own: the Unity coroutine hiding the
        /// locked-doors image and the coroutineService lamp test, so neither touches images after
        /// closing.
        /// </summary>
        protected override void Close()
        {
            base.Close();
            
            if (coroutineLateCall != null) StopCoroutine(coroutineLateCall);
            
            // The lamp test runs through coroutineService rather than Unity, so it must be stopped
            // through the same service with this as owner.
            if(coroutineAnimation != null) coroutineService.StopCoroutine(this,coroutineAnimation);
            UnsubscribeToDoorAndRampInput();
        }

        /// <summary>
        /// Registers the images per bus key in sprites, which ApplyOnPanel indexes by key. Optional
        /// images are registered only when the descriptor has them, and SubscribeToBus applies the
        /// same checks, so ApplyOnPanel is never called for a key missing from sprites.
        /// </summary>
        protected override void InitDict()
        {
            base.InitDict();
            AddSprite(DataBusKey.HandBrake,_descRetarderAbsAsrOthers.HandBrake);
            AddSprite(DataBusKey.Asr,_descRetarderAbsAsrOthers.ASR);
            AddSprite(DataBusKey.Abs,_descRetarderAbsAsrOthers.ABS);
            AddSprite(DataBusKey.Esp,_descRetarderAbsAsrOthers.ESP);
            AddSprite(DataBusKey.AsrEngaged,_descRetarderAbsAsrOthers.ASREngaged);
            AddSprite(DataBusKey.EspEngaged,_descRetarderAbsAsrOthers.ESPEngaged);
			if (_descRetarderAbsAsrOthers.DifferentialLock.IsNotNull()) 
				AddSprite(DataBusKey.DifferentialLock, _descRetarderAbsAsrOthers.DifferentialLock);
			if (_descRetarderAbsAsrOthers.StopRequestedCommon.IsNotNull())
				AddSprite(DataBusKey.StopRequestedByCommon, _descRetarderAbsAsrOthers.StopRequestedCommon);
			if(_descRetarderAbsAsrOthers.StopRequestedHandicapped.IsNotNull())
				AddSprite(DataBusKey.StopRequestedByHandicapped, _descRetarderAbsAsrOthers.StopRequestedHandicapped);
			AddSprite(DataBusKey.TirePressureFailure, _descRetarderAbsAsrOthers.TirePressure);
			AddSprite(DataBusKey.StabilitySensor, _descRetarderAbsAsrOthers.StabilitySensor);
        }

        /// <summary>
        /// Descriptor holding every image this panel drives; InitDict, SubscribeToBus and
        /// DisplayIndicators all dereference it, so it must be set before they run.
        /// </summary>
        private HDES_TP_RetarderAbsAsrOthers _descRetarderAbsAsrOthers;
        /// <summary>
        /// Looks up the descriptor before the base call, takes the belt lamp state from the current
        /// button state (lamp on while the button is not held), then hooks the door and ramp
        /// failure events.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descRetarderAbsAsrOthers = GetComponent<HDES_TP_RetarderAbsAsrOthers>();
            base.InitializeComponent(screen, descriptor);
            
            initialStateBelt = !inputService.GetButton(actionBelt);

            SubscribeToDoorAndRampInput();
        }

        /// <summary>
        /// Retarder goes to DrawRetarder instead of ApplyOnPanel because it is a level from 0 to 5
        /// rather than an on/off value.
        /// </summary>
        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.Asr, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.HandBrake, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.Abs, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.Esp, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.AsrEngaged, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.EspEngaged, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.Retarder, DrawRetarder);
			// Same optional checks as InitDict; subscribing an absent key would make ApplyOnPanel
			// look up a key that was never added to sprites.
			if (_descRetarderAbsAsrOthers.DifferentialLock.IsNotNull()) 
				databus.SubscribeOnChangeValue(DataBusKey.DifferentialLock, ApplyOnPanel);
			if (_descRetarderAbsAsrOthers.StopRequestedCommon.IsNotNull())
				databus.SubscribeOnChangeValue(DataBusKey.StopRequestedByCommon, ApplyOnPanel);
			if (_descRetarderAbsAsrOthers.StopRequestedHandicapped.IsNotNull())
				databus.SubscribeOnChangeValue(DataBusKey.StopRequestedByHandicapped, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.TirePressureFailure, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.StabilitySensor, ApplyOnPanel);
            
            if (wiperManager.IsNotNull())
            {
                wiperManager.OnPlayWiper += OnWiper;
                wiperManager.OnStopWiper += OnStopWiper;
            }

            // Both press and release call BeltEvent, which re-reads the button state, so the lamp
            // follows each edge.
            inputService.SubscribeButtonPressed(BeltEvent,actionBelt);
            inputService.SubscribeButtonReleased(BeltEvent,actionBelt);
            
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            // Unlike the other keys, breakdowns are subscribed on write; one key carries every
            // breakdown kind, told apart in OnVehicleBreakdown by its Id.
            databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            databus.SubscribeOnChangeValue(DataBusKey.VehicleStaticInfo,SetVehicleGraphic);
        }

        /// <summary>
        /// Mirrors SubscribeToBus key for key, with the same optional checks, so each handler added
        /// there is removed here.
        /// </summary>
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.Asr, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.HandBrake, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.Abs, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.Esp, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.AsrEngaged, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.EspEngaged, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.Retarder, DrawRetarder);
			if (_descRetarderAbsAsrOthers.DifferentialLock.IsNotNull())
				databus.UnsubscribeOnChangeValue(DataBusKey.DifferentialLock, ApplyOnPanel);
			if (_descRetarderAbsAsrOthers.StopRequestedCommon.IsNotNull())
				databus.UnsubscribeOnChangeValue(DataBusKey.StopRequestedByCommon, ApplyOnPanel);
			if (_descRetarderAbsAsrOthers.StopRequestedHandicapped.IsNotNull())
				databus.UnsubscribeOnChangeValue(DataBusKey.StopRequestedByHandicapped, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.TirePressureFailure, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.StabilitySensor, ApplyOnPanel);

            if (wiperManager.IsNotNull())
            {
                wiperManager.OnPlayWiper -= OnWiper;
                wiperManager.OnStopWiper -= OnStopWiper;
            }

            inputService.UnsubscribeButtonPressed(BeltEvent,actionBelt);
            inputService.UnsubscribeButtonReleased(BeltEvent,actionBelt);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            databus.UnsubscribeOnChangeValue(DataBusKey.VehicleStaticInfo,SetVehicleGraphic);
        }


        /// <summary>
        /// Last ignition key value received by IndicatorsAnimation; stays -1 until the first
        /// IgnitionKey change arrives.
        /// </summary>
        private int _keyState = -1;
        /// <summary>
        /// Uses vehicle 0 from the database as fallback when the bus has no static info yet, to set
        /// _isBus. It then runs the engine-stopped path, which stops any coroutines and blanks the
        /// panel before the first key or engine event.
        /// </summary>
        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            UserVehicleHelper safeValue = vehicledb.GetById(0);
            SetVehicleGraphic(new DataBusObject(DataBusKey.VehicleStaticInfo,GetValue(DataBusKey.VehicleStaticInfo,safeValue)));
            IsEngineRunning(new DataBusObject(DataBusKey.EngineRunning, false));
            ForceDisplayIndicators(false);
        }

        /// <summary>
        /// While the gate is closed every image of the key is hidden, whatever its value.
        /// </summary>
        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            if (_isEngineRunning || (_keyState == 0))
            {            
                // These three lamps are lit when their bus value is false: Abs = true hides the
                // ABS images, Abs = false shows them.
                if (dataBusObject.Id.Equals(DataBusKey.Abs) || dataBusObject.Id.Equals(DataBusKey.Asr) ||
                    dataBusObject.Id.Equals(DataBusKey.Esp))
                {
                    foreach (Image img in sprites[dataBusObject.Id])
                    {
                        SetActive(img, !(bool) dataBusObject.Value);
                    }
                }
                else
                {
                    // Passes everything to the base class except IsTrailerBrake on a bus, where
                    // that update is dropped.
                    if ((!_isBus) || (_isBus && !dataBusObject.Id.Equals(DataBusKey.IsTrailerBrake)))
                        base.ApplyOnPanel(dataBusObject);
                }
            }
            else
            {
                // sprites must contain the key; the matching checks in InitDict and SubscribeToBus
                // keep that true for every subscribed key.
                foreach (Image img in sprites[dataBusObject.Id])
                { 
                    SetActive(img, false);
                }
            }
        }

        /// <summary>
        /// Ramp retraction failure reuses the locked-doors image.
        /// </summary>
        private void onRetractingFailed()
        {
            ShowForALimitedTime(_descRetarderAbsAsrOthers.LockedDoors);
        }

        /// <summary>
        /// Both arguments are ignored; any failed door close flashes the same image.
        /// </summary>
        private void OnCloseDoorFailed(int arg1, Door arg2)
        {
            ShowForALimitedTime(_descRetarderAbsAsrOthers.LockedDoors);
        }

        /// <summary>
        /// With the gate open the image is shown and LateCall hides it after three seconds; with
        /// the gate closed it is only hidden.
        /// </summary>
        private void ShowForALimitedTime(Image image)
        {
            if (_isEngineRunning || (_keyState == 0))
            {
                SetActive(image, true);
                // Only the latest handle is stored, so Close and engine stop can cancel just the
                // most recent timer.
                coroutineLateCall = StartCoroutine(LateCall(image));
            }
            else
            {
                SetActive(image, false); 
            }
        }

        /// <summary>
        /// Unity coroutine: waits three seconds of scaled time, then hides the image.
        /// </summary>
        private IEnumerator LateCall(Image image)
        {
            yield return new UnityEngine.WaitForSeconds(3.0f);
            SetActive (image, false);
        }

        /// <summary>
        /// Key state 0 with the engine off starts the lamp test; key state -1 blanks the panel. Any
        /// other value only updates _keyState, which still opens or closes the gate for later
        /// events.
        /// </summary>
        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            _keyState = (int) dataBusObject.Value;
            if (_keyState == 0 && !_isEngineRunning)
            {
                // The handle is kept so Close and IsEngineRunning can stop the test early.
                coroutineAnimation =
                    coroutineService.StartCoroutine( (this as object) ,InitialAnimation(2.0f));
            }
            else if (_keyState == -1)
            {
                ForceDisplayIndicators(false);
            }
        }
        
        private IEnumerator<float> coroutineAnimation;
        private UnityEngine.Coroutine coroutineLateCall;

        /// <summary>
        /// Lamp test: lights every indicator for the given seconds, then draws the real values. For
        /// a 2.0 call, all lamps stay on two seconds, then DisplayIndicators(false) takes over.
        /// </summary>
        IEnumerator<float> InitialAnimation(float seconds)
        {
            ForceDisplayIndicators(true);
            yield return CoroutineUtils.WaitForSeconds(seconds);
            // If the key went back to -1 during the wait, the panel was already blanked by
            // IndicatorsAnimation and must not be redrawn.
            if (_keyState == -1)
                yield break;
            DisplayIndicators(false);
        }

        /// <summary>
        /// Engine stop cancels both coroutines before blanking, so a pending lamp test or
        /// locked-doors timer cannot relight images afterwards. Engine start redraws every lamp
        /// from current values.
        /// </summary>
        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool) dataBusObject.Value;
            if (!_isEngineRunning)
            {
                if (coroutineLateCall != null) StopCoroutine(coroutineLateCall);
            
                if(coroutineAnimation != null) coroutineService.StopCoroutine(this,coroutineAnimation);
                ForceDisplayIndicators(false);
                
            }
            else DisplayIndicators(false);
        }

        /// <summary>
        /// Full redraw from current values; state is only the default GetValue uses when the bus
        /// holds no value for a key, and every caller passes false. ASR, ABS and ESP are inverted
        /// as in ApplyOnPanel, so a missing value lights them.
        /// </summary>
        private void DisplayIndicators(bool state)
        {
            SetActive(_descRetarderAbsAsrOthers.ASR, !GetValue(DataBusKey.Asr, state));
            SetActive(_descRetarderAbsAsrOthers.HandBrake, GetValue(DataBusKey.HandBrake, state));
            SetActive(_descRetarderAbsAsrOthers.ABS, !GetValue(DataBusKey.Abs, state));
            SetActive(_descRetarderAbsAsrOthers.ESP, !GetValue(DataBusKey.Esp, state));
            // Engaged lamps always start hidden and are shown only by later ApplyOnPanel updates.
            SetActive(_descRetarderAbsAsrOthers.ASREngaged, false);
            SetActive(_descRetarderAbsAsrOthers.ESPEngaged, false);
            // Retarder defaults to level 0, so with no bus value all level images go dark.
            DrawRetarder(new DataBusObject(DataBusKey.Retarder,GetValue(DataBusKey.Retarder,0)));
	        if (_descRetarderAbsAsrOthers.DifferentialLock.IsNotNull())
		        SetActive(_descRetarderAbsAsrOthers.DifferentialLock, GetValue(DataBusKey.DifferentialLock, state));
	        if (_descRetarderAbsAsrOthers.StopRequestedCommon.IsNotNull())
		        SetActive(_descRetarderAbsAsrOthers.StopRequestedCommon, GetValue(DataBusKey.StopRequestedByCommon, state));
	        if (_descRetarderAbsAsrOthers.StopRequestedHandicapped.IsNotNull())
		        SetActive(_descRetarderAbsAsrOthers.StopRequestedHandicapped,
			        GetValue(DataBusKey.StopRequestedByHandicapped, state));
            SetActive(_descRetarderAbsAsrOthers.TirePressure, GetValue(DataBusKey.TirePressureFailure, state));
            SetActive(_descRetarderAbsAsrOthers.StabilitySensor, GetValue(DataBusKey.StabilitySensor, state));
            
            // Belt, service brake, steering and breakdown lamps come from fields cached by their
            // event handlers, so events received while the panel was dark show up here.
            SetActive(_descRetarderAbsAsrOthers.Belt, initialStateBelt);
            // Wiper is lit when the manager reports a status above 0.
            if (wiperManager.IsNotNull()) SetActive(_descRetarderAbsAsrOthers.Wiper, wiperManager.GetWiperStatus() > 0);
            else SetActive(_descRetarderAbsAsrOthers.Wiper, state);
            SetActive(_descRetarderAbsAsrOthers.AdditionalInfoFrame, true);

            SetActive(_descRetarderAbsAsrOthers.ServiceBrake, serviceBrakeState);
            SetActive(_descRetarderAbsAsrOthers.SteeringSystemFailure, steeringSystemState);
            
            // Locked doors are only ever shown temporarily by ShowForALimitedTime, so a redraw
            // always clears them.
            if (_descRetarderAbsAsrOthers.LockedDoors.IsNotNull())
                SetActive(_descRetarderAbsAsrOthers.LockedDoors, false);
                

            // At most one of the four breakdown lamps is lit, chosen by the code stored in
            // OnVehicleBreakdown; -1 or any other value hides all four.
            switch (currentVehicleBreakdown)
            {
                case 0:
                    SetActive(_descRetarderAbsAsrOthers.Puncture, false);
                    SetActive(_descRetarderAbsAsrOthers.SuspensionFailure, false);
                    SetActive(_descRetarderAbsAsrOthers.ClutchBroken, false);
                    SetActive(_descRetarderAbsAsrOthers.WheelMisalingnment, true); 
                    break;
                case 1:
                    SetActive(_descRetarderAbsAsrOthers.Puncture, true);
                    SetActive(_descRetarderAbsAsrOthers.SuspensionFailure, false);
                    SetActive(_descRetarderAbsAsrOthers.ClutchBroken, false);
                    SetActive(_descRetarderAbsAsrOthers.WheelMisalingnment, false);
                    break;
                case 10:
                    SetActive(_descRetarderAbsAsrOthers.Puncture, false);
                    SetActive(_descRetarderAbsAsrOthers.SuspensionFailure, false);
                    SetActive(_descRetarderAbsAsrOthers.ClutchBroken, true);
                    SetActive(_descRetarderAbsAsrOthers.WheelMisalingnment, false); 
                    break;
                case 2:
                    SetActive(_descRetarderAbsAsrOthers.Puncture, false);
                    SetActive(_descRetarderAbsAsrOthers.SuspensionFailure, true);
                    SetActive(_descRetarderAbsAsrOthers.ClutchBroken, false);
                    SetActive(_descRetarderAbsAsrOthers.WheelMisalingnment, false); 
                    break;
                default:
                    SetActive(_descRetarderAbsAsrOthers.Puncture, false);
                    SetActive(_descRetarderAbsAsrOthers.SuspensionFailure, false);
                    SetActive(_descRetarderAbsAsrOthers.ClutchBroken, false);
                    SetActive(_descRetarderAbsAsrOthers.WheelMisalingnment, false); 
                    break;
            }
            
        }
        
        /// <summary>
        /// Sets every main lamp to the same state: true for the lamp test, false to blank the
        /// panel. Engaged lamps, the four breakdown lamps, tire pressure and locked doors stay
        /// hidden even when state is true.
        /// </summary>
        private void ForceDisplayIndicators(bool state)
        {
            SetActive(_descRetarderAbsAsrOthers.ASR, state);
            SetActive(_descRetarderAbsAsrOthers.HandBrake, state);
            SetActive(_descRetarderAbsAsrOthers.ABS, state);
            SetActive(_descRetarderAbsAsrOthers.ESP, state);
            SetActive(_descRetarderAbsAsrOthers.ASREngaged, false);
            SetActive(_descRetarderAbsAsrOthers.ESPEngaged, false);
            // Level 5 lights all retarder level images during the test; 0 hides them. DrawRetarder
            // still checks the gate, so with key state 0 or a running engine they show.
            DrawRetarder(new DataBusObject(DataBusKey.Retarder,(state) ? 5 : 0));
	        if (_descRetarderAbsAsrOthers.DifferentialLock.IsNotNull()) SetActive(_descRetarderAbsAsrOthers.DifferentialLock, state);
	        if (_descRetarderAbsAsrOthers.StopRequestedCommon.IsNotNull()) SetActive(_descRetarderAbsAsrOthers.StopRequestedCommon, state);
	        if (_descRetarderAbsAsrOthers.StopRequestedHandicapped.IsNotNull()) 
		        SetActive(_descRetarderAbsAsrOthers.StopRequestedHandicapped, state);
            SetActive(_descRetarderAbsAsrOthers.StabilitySensor, state);
            SetActive(_descRetarderAbsAsrOthers.Belt, state);
            SetActive(_descRetarderAbsAsrOthers.Wiper, state);
            SetActive(_descRetarderAbsAsrOthers.AdditionalInfoFrame, state);

            SetActive(_descRetarderAbsAsrOthers.ServiceBrake, state);
            SetActive(_descRetarderAbsAsrOthers.SteeringSystemFailure, state);
            
            SetActive(_descRetarderAbsAsrOthers.Puncture, false);
            SetActive(_descRetarderAbsAsrOthers.SuspensionFailure, false);
            SetActive(_descRetarderAbsAsrOthers.ClutchBroken, false);
            SetActive(_descRetarderAbsAsrOthers.WheelMisalingnment, false); 
            SetActive(_descRetarderAbsAsrOthers.TirePressure, false);
            
            if (_descRetarderAbsAsrOthers.LockedDoors.IsNotNull())
                SetActive(_descRetarderAbsAsrOthers.LockedDoors, false);
        }

        /// <summary>
        /// Lights the logo for any level of 1 or more and level image i for value above i. Example:
        /// value 3 lights images 0, 1 and 2 and hides 3 and 4.
        /// </summary>
        private void DrawRetarder(DataBusObject dataBusObject)
        {
            if (_isEngineRunning || _keyState == 0)
            {
                int value = (int) dataBusObject.Value;

                if (_descRetarderAbsAsrOthers.RetarderLogo.IsNotNull())
                    SetActive(_descRetarderAbsAsrOthers.RetarderLogo, value >= 1);
                
                // Indexes 0 to 4 are used directly, so a non-empty RetarderLevels array must hold
                // at least five images.
                if (_descRetarderAbsAsrOthers.RetarderLevels.Length > 0)
                {
                    SetActive(_descRetarderAbsAsrOthers.RetarderLevels[0], value >= 1);
                    SetActive(_descRetarderAbsAsrOthers.RetarderLevels[1], value >= 2);
                    SetActive(_descRetarderAbsAsrOthers.RetarderLevels[2], value >= 3);
                    SetActive(_descRetarderAbsAsrOthers.RetarderLevels[3], value >= 4);
                    SetActive(_descRetarderAbsAsrOthers.RetarderLevels[4], value >= 5);
                }
            }
            else
            {
                // Gate closed: logo and all levels hidden regardless of the value.
                if (_descRetarderAbsAsrOthers.RetarderLogo.IsNotNull())
                    SetActive(_descRetarderAbsAsrOthers.RetarderLogo, false);
                if (_descRetarderAbsAsrOthers.RetarderLevels.Length > 0)
                {
                    SetActive(_descRetarderAbsAsrOthers.RetarderLevels[0], false);
                    SetActive(_descRetarderAbsAsrOthers.RetarderLevels[1], false);
                    SetActive(_descRetarderAbsAsrOthers.RetarderLevels[2], false);
                    SetActive(_descRetarderAbsAsrOthers.RetarderLevels[3], false);
                    SetActive(_descRetarderAbsAsrOthers.RetarderLevels[4], false);
                }
            }
        }

        /// <summary>
        /// Only _isBus is taken from the static info; values of any other type are ignored and
        /// leave it unchanged.
        /// </summary>
        private void SetVehicleGraphic(DataBusObject dataBusObject)
        {
            if (dataBusObject.Value is UserVehicleHelper)
            {
                UserVehicleHelper vehicleHelper = dataBusObject.Value as UserVehicleHelper;

                _isBus = vehicleHelper.IsBus();
            }
        }

        /// <summary>
        /// The animator argument is unused; the event only lights the lamp while the gate is open.
        /// </summary>
        private void OnWiper(UnityEngine.Animator animation)
        {
            if (_isEngineRunning || (_keyState == 0))
                SetActive(_descRetarderAbsAsrOthers.Wiper, true);
        }

        /// <summary>
        /// Hides the lamp without checking the gate, since hiding is valid in any state.
        /// </summary>
        private void OnStopWiper()
        {
            SetActive(_descRetarderAbsAsrOthers.Wiper,false);
        }

        /// <summary>
        /// Updates the cached belt state even while the panel is dark, so the next
        /// DisplayIndicators shows the right value.
        /// </summary>
        private void BeltEvent(InputEventData inputEventData)
        {
                initialStateBelt=!inputService.GetButton(inputEventData.GetActionId());
                if (_isEngineRunning || _keyState == 0)
                    SetActive(_descRetarderAbsAsrOthers.Belt,initialStateBelt);
                else
                {
                    SetActive(_descRetarderAbsAsrOthers.Belt, false);
                }
        }

        /// <summary>
        /// Each of the four exclusive breakdowns stores its code (0, 1, 2, 10) when active;
        /// clearing any of them sets the code to -1, whichever kind was stored. The code is stored
        /// even with the gate closed, and lamps change only while it is open.
        /// </summary>
        private void OnVehicleBreakdown(DataBusObject dataBusObject)
        {
            if (dataBusObject.Value is Breakdown)
            {
                bool active = ((Breakdown) dataBusObject.Value).IsBrokenDown;
                
                if (((Breakdown)dataBusObject.Value).Id == Id.WheelMisalignment)
                {
                    if (active) currentVehicleBreakdown = 0;
                    else currentVehicleBreakdown = -1;
                    
                    if (_isEngineRunning || _keyState == 0)
                    {
                        SetActive(_descRetarderAbsAsrOthers.WheelMisalingnment,active); 
                        // Activating one breakdown hides the other three lamps, matching the
                        // one-lamp rule in DisplayIndicators; clearing hides only its own lamp.
                        if (active)
                        {
                            SetActive(_descRetarderAbsAsrOthers.Puncture,false);
                            SetActive(_descRetarderAbsAsrOthers.SuspensionFailure,false);
                            SetActive(_descRetarderAbsAsrOthers.ClutchBroken,false);
                        }
                    }
                }
                else if (((Breakdown)dataBusObject.Value).Id == Id.Puncture)
                {
                    // Example: a puncture arrives with IsBrokenDown true, the code becomes 1, and
                    // with the gate open the puncture lamp shows and the other three hide.
                    if (active) currentVehicleBreakdown = 1;
                    else currentVehicleBreakdown = -1;
                    
                    if (_isEngineRunning || _keyState == 0)
                    {
                        SetActive(_descRetarderAbsAsrOthers.Puncture,active);
                        if (active)
                        {
                            SetActive(_descRetarderAbsAsrOthers.WheelMisalingnment,false);
                            SetActive(_descRetarderAbsAsrOthers.SuspensionFailure,false);
                            SetActive(_descRetarderAbsAsrOthers.ClutchBroken,false);
                        }
                    }

                }
                else if ( ((Breakdown) dataBusObject.Value).Id == Id.SuspensionFailure)
                {
                    if (active) currentVehicleBreakdown = 2;
                    else currentVehicleBreakdown = -1;
                    
                    if (_isEngineRunning || _keyState == 0)
                    {
                        SetActive(_descRetarderAbsAsrOthers.SuspensionFailure,active);
                        if (active)
                        {
                            SetActive(_descRetarderAbsAsrOthers.Puncture,false);
                            SetActive(_descRetarderAbsAsrOthers.WheelMisalingnment,false);
                            SetActive(_descRetarderAbsAsrOthers.ClutchBroken,false);
                        }
                    }
                }
                else if (((Breakdown)dataBusObject.Value).Id == Id.ClutchBroken)
                {
                    if (active) currentVehicleBreakdown = 10;
                    else currentVehicleBreakdown = -1;
                    
                    if (_isEngineRunning || _keyState == 0)
                    {
                        SetActive(_descRetarderAbsAsrOthers.ClutchBroken,active);
                        if (active)
                        {
                            SetActive(_descRetarderAbsAsrOthers.Puncture,false);
                            SetActive(_descRetarderAbsAsrOthers.SuspensionFailure,false);
                            SetActive(_descRetarderAbsAsrOthers.WheelMisalingnment,false);
                        }
                    }
                }
                else if (((Breakdown) dataBusObject.Value).Id == Id.BrakeFailure)
                {
                    // Brake and steering failures are tracked apart from the exclusive code and
                    // shown without checking the gate, so they can light while the rest of the
                    // panel is dark.
                    serviceBrakeState = active;
                    SetActive(_descRetarderAbsAsrOthers.ServiceBrake,active); 
                }
                else if (((Breakdown) dataBusObject.Value).Id == Id.SteeringBroken)
                {
                    // Cached for DisplayIndicators in the same way as the service brake.
                    steeringSystemState = active;
                    SetActive(_descRetarderAbsAsrOthers.SteeringSystemFailure,active);
                }
            }
            
        }

    }

}
