using System;
using UnityEngine;
using System.Collections.Generic;
using TellaDor.Services;

namespace TellaDor.HUD
{
    public class TPPressionHeatBateryAndOthersHandler : TruckPanelHandler
    {
        // Control flags
        private bool _isEngineRunning;
        private bool _isMotorFailure;
        private bool _isOverHeatedMotor;
        private bool _isFuelFailure;
        
        // UI & State management
        private int _keyState = -1; // Initial state: ignition key is off
        private HDES_TP_PressionHeatBatteryOthers _descPressionHeatBatteryOthers;

        /// <summary>
        /// Initializes a dictionary that maps specific vehicle states to corresponding UI sprites.
        /// This allows the system to know which visual elements should be activated when 
        /// a particular event occurs (e.g., a broken wheel, low battery, engine issues).
        /// </summary>
        protected override void InitDict()
        {
            base.InitDict();

            // Each DataBusKey (representing a system state) is linked to a UI Image (the warning icon)
            AddSprite(DataBusKey.BatteryFailure, _descPressionHeatBatteryOthers.BatteryFailure);
            AddSprite(DataBusKey.OilFailure, _descPressionHeatBatteryOthers.OilFailure);
            AddSprite(DataBusKey.BrokenWheel, _descPressionHeatBatteryOthers.BrokenWheel);
            AddSprite(DataBusKey.BrokenRearview, _descPressionHeatBatteryOthers.BrokenRearview);
            AddSprite(DataBusKey.FuelFailure, _descPressionHeatBatteryOthers.FuelFailure);
            AddSprite(DataBusKey.LowCooling, _descPressionHeatBatteryOthers.LowCooling);
            AddSprite(DataBusKey.MotorPreheating, _descPressionHeatBatteryOthers.MotorPreheating);
            AddSprite(DataBusKey.MotorOilPressure, _descPressionHeatBatteryOthers.MotorOilPressure);
        }

        /// <summary>
        /// Initializes the component by setting up references to other parts of the HUD system
        /// and reacting to specific changes in the vehicle's internal data bus (databus).
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            // Retrieve the UI component descriptor for this panel
            _descPressionHeatBatteryOthers = GetComponent<HDES_TP_PressionHeatBatteryOthers>();

            base.InitializeComponent(screen, descriptor);

            // Set initial visual state of indicators and gauges
            InitialState();
        }

        /// <summary>
        /// Subscribes to events from the vehicle's data bus.
        /// Each subscription links a specific data key (e.g., BatteryFailure) to an update method
        /// so that when the value changes, the UI is refreshed accordingly.
        /// </summary>
        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            // Update UI when a specific warning light should be shown
            databus.SubscribeOnChangeValue(DataBusKey.BatteryFailure, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.OilFailure, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.BrokenWheel, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.BrokenRearview, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.FuelFailure, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.LowCooling, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.MotorPreheating, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.MotorOilPressure, ApplyOnPanel);

            // Update gauges
            databus.SubscribeOnChangeValue(DataBusKey.OilLevel, DrawOilLevelBar);
            databus.SubscribeOnChangeValue(DataBusKey.BatteryLevel, DrawBatteryLevelBar);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, SimulatedRotation);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);

            // Update gauge position based on current value
            databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            databus.SubscribeOnChangeValue(DataBusKey.BrakePressure, IndicatorsAnimationFloat);
            databus.SubscribeOnWriteValue(DataBusKey.MotorOilTem, RefreshMotorOil);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            // Each UnsubscribeOnChangeValue... call detaches the listener for a specific data key
            // This prevents memory leaks and ensures that unused UI/logic code doesn't continue running when not needed
            databus.UnsubscribeOnChangeValue(DataBusKey.BatteryFailure, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.OilFailure, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.BrokenWheel, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.BrokenRearview, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.FuelFailure, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.LowCooling, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.MotorPreheating, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.MotorOilPressure, ApplyOnPanel);

            databus.UnsubscribeOnChangeValue(DataBusKey.OilLevel, DrawOilLevelBar);
            databus.UnsubscribeOnChangeValue(DataBusKey.BatteryLevel, DrawBatteryLevelBar);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, SimulatedRotation);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);

            databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            databus.UnsubscribeOnChangeValue(DataBusKey.BrakePressure, IndicatorsAnimationFloat);
            databus.UnsubscribeOnWriteValue(DataBusKey.MotorOilTem, RefreshMotorOil);
        }

        /// <summary>
        /// Sets the initial values of UI indicators when this component is initialized.
        /// This is called once at the beginning to make sure that all warning lights
        /// reflect their current states from the data bus.
        /// </summary>
        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            DisplayIndicators();
        }

        /// <summary>
        /// Displays warning indicators (lights) based on the current state of the vehicle.
        /// Each indicator checks its corresponding value in the data bus to decide whether it should be visible.
        /// </summary>
        /// <param name="state">Default value used when the data bus holds no value for an indicator</param>
        private void DisplayIndicators(bool state = false)
        {
            // SetActive: makes each warning light visible or hidden depending on its value in the databus
            SetActive(_descPressionHeatBatteryOthers.BatteryFailure, GetValue(DataBusKey.BatteryFailure, state));
            SetActive(_descPressionHeatBatteryOthers.OilFailure, GetValue(DataBusKey.OilFailure, state));
            SetActive(_descPressionHeatBatteryOthers.BrokenWheel, GetValue(DataBusKey.BrokenWheel, state));
            SetActive(_descPressionHeatBatteryOthers.BrokenRearview, GetValue(DataBusKey.BrokenRearview, state));
            SetActive(_descPressionHeatBatteryOthers.FuelFailure, GetValue(DataBusKey.FuelFailure, state));
            SetActive(_descPressionHeatBatteryOthers.LowCooling, GetValue(DataBusKey.LowCooling, state));
            SetActive(_descPressionHeatBatteryOthers.MotorPreheating, GetValue(DataBusKey.MotorPreheating, state));
            SetActive(_descPressionHeatBatteryOthers.MotorOilPressure, GetValue(DataBusKey.MotorOilPressure, state));

            // These indicators are based on internal vehicle states
            SetActive(_descPressionHeatBatteryOthers.OverHeatedMotor, _isOverHeatedMotor);
            SetActive(_descPressionHeatBatteryOthers.MotorFailure, _isMotorFailure);
            SetActive(_descPressionHeatBatteryOthers.FuelFailure, GetValue(DataBusKey.FuelFailure, state) || _isFuelFailure);

            // Load oil and battery level directly from databus and update bars/indicators
            DrawOilLevelBar(new DataBusObject(DataBusKey.OilLevel, GetValue(DataBusKey.OilLevel, 4)));
            DrawBatteryLevelBar(new DataBusObject(DataBusKey.BatteryLevel, GetValue(DataBusKey.BatteryLevel, 5)));
        }
        
        /// <summary>
        /// Forces all indicators to a specific state (either on or off).
        /// Unlike DisplayIndicators, this ignores the current values in the data bus for the warning lights.
        /// </summary>
        /// <param name="state">Whether the indicators should be visible (true) or hidden (false)</param>
        private void ForceDisplayIndicators(bool state)
        {
            SetActive(_descPressionHeatBatteryOthers.BatteryFailure, state);
            SetActive(_descPressionHeatBatteryOthers.OilFailure, state);
            SetActive(_descPressionHeatBatteryOthers.BrokenWheel, state);
            SetActive(_descPressionHeatBatteryOthers.BrokenRearview, state);
            SetActive(_descPressionHeatBatteryOthers.FuelFailure, state);
            SetActive(_descPressionHeatBatteryOthers.LowCooling, state);
            SetActive(_descPressionHeatBatteryOthers.MotorPreheating, state);
            SetActive(_descPressionHeatBatteryOthers.MotorOilPressure, state);
            SetActive(_descPressionHeatBatteryOthers.OverHeatedMotor, state);
            SetActive(_descPressionHeatBatteryOthers.MotorFailure, state);
            SetActive(_descPressionHeatBatteryOthers.FuelFailure, state);

            // Default level values used when the data bus holds none
            DrawOilLevelBar(new DataBusObject(DataBusKey.OilLevel, GetValue(DataBusKey.OilLevel, state ? 6 : 0)));
            DrawBatteryLevelBar(new DataBusObject(DataBusKey.BatteryLevel, GetValue(DataBusKey.BatteryLevel, state ? 6 : 0)));
        }

        /// <summary>
        /// Sets the initial visual state of all vehicle gauges and indicators when the HUD is first loaded.
        /// It ensures that physical needles (like heat and brake pressure) start at a known or default position.
        /// </summary>
        private void InitialState()
        {
            // Animate the heat gauge depending on whether the angle must stay within physical limits
            if (ioc.StaticInfo.HudData.keepHeatAngleInBounds)
                coroutineService.StartCoroutine(this, SimulatedRotation(_descPressionHeatBatteryOthers.HeatNeedle, () => 0));
            else
                StartCoroutine(SimulatedReverseRotation(_descPressionHeatBatteryOthers.HeatNeedle, () => 0));

            if (ObjectUtil.IsNotNull(_descPressionHeatBatteryOthers.BarNeedle.Pivot))
                coroutineService.StartCoroutine(this, SimulatedRotation(_descPressionHeatBatteryOthers.BarNeedle, () => 0));

            // Initialize fuel/oil level and battery gauges
            DrawOilLevelBar(new DataBusObject(DataBusKey.OilLevel, GetValue(DataBusKey.OilLevel, 0)));
            DrawBatteryLevelBar(new DataBusObject(DataBusKey.BatteryLevel, GetValue(DataBusKey.BatteryLevel, 0)));
        }

        /// <summary>
        /// Animates the rotation of a gauge/needle on the HUD,
        /// transitioning smoothly from its current angle to the target value.
        /// This version works in reverse mode, meaning the needle might decrease in angle.
        /// </summary>
        /// <param name="needle">The needle (UI element) to be animated</param>
        /// <param name="value">A function that returns the desired final value</param>
        private IEnumerator<float> SimulatedReverseRotation(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            float currentValue = needle.Pivot.localEulerAngles.z;
            float destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, value));

            // Loop continues until the needle is within 0.1 degree of the target
            while (Math.Abs(destinationValue - currentValue) > 0.1f)
            {
                destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, value));

                yield return CoroutineUtils.WaitForTheNextFrame();

                // Interpolates the current angle toward the target angle
                currentValue = Mathf.Lerp(currentValue, destinationValue, _needleVelocity * Time.deltaTime);

                SetRotation(needle.Pivot, currentValue);
            }
        }

        private IEnumerator<float> SimulatedRotation(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            // Get current rotation angle of the needle and ensure it is within bounds
            float currentValue = KeepAngleInBounds(needle.Pivot.localEulerAngles.z);

            // Calculate target rotation angle from the desired value
            float destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, value));

            // Loop continues until the needle is close enough to the target angle
            while (Math.Abs(destinationValue - currentValue) > 0.1f) // Close enough: 0.1 degrees
            {
                // Recalculate the target on every frame in case the value changes
                destinationValue = KeepAngleInBounds(CalculateRotation(needle, CalculateNeedleValue(needle, value)));

                // Wait for the next frame
                yield return CoroutineUtils.WaitForTheNextFrame();

                // Interpolate the angle smoothly to simulate physical inertia
                currentValue = KeepAngleInBounds(Mathf.Lerp(currentValue, destinationValue, _needleVelocity * Time.deltaTime));

                // Apply the updated angle to the needle
                SetRotation(needle.Pivot, currentValue);
            }
        }

        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            // Only display warning lights if the engine is running or the ignition is on with the engine stopped
            if (_isEngineRunning || _keyState == 0 && !_isEngineRunning)
            {
                base.ApplyOnPanel(dataBusObject);
            }
            else
            {
                foreach (var sprite in sprites[dataBusObject.Id])
                {
                    SetActive(sprite, false);
                }
            }
        }

        private void OnVehicleBreakdown(DataBusObject dataBusObject)
        {
            // Check if the breakdown data is of the expected type
            if (dataBusObject.Value is VehicleDynamics.Breakdown.Breakdown)
            {
                // Read breakdown status (true if the issue is active)
                bool breakdown = ((VehicleDynamics.Breakdown.Breakdown)dataBusObject.Value).IsBrokenDown;

                // Update the corresponding internal flag based on breakdown type
                if (((VehicleDynamics.Breakdown.Breakdown)dataBusObject.Value).Id == VehicleDynamics.Breakdown.Id.EngineFailure)
                {
                    _isMotorFailure = breakdown;
                }
                else if (((VehicleDynamics.Breakdown.Breakdown)dataBusObject.Value).Id == VehicleDynamics.Breakdown.Id.Overheating)
                {
                    // Overheating also sets motor failure
                    _isOverHeatedMotor = breakdown;
                    _isMotorFailure = breakdown;
                }
                else if (((VehicleDynamics.Breakdown.Breakdown)dataBusObject.Value).Id == VehicleDynamics.Breakdown.Id.NoFuel)
                {
                    _isFuelFailure = breakdown;
                }
                
                // Only update display if the engine is running or the ignition is on with the engine stopped
                if (_isEngineRunning || _keyState == 0 && !_isEngineRunning)
                {
                    SetActive(_descPressionHeatBatteryOthers.MotorFailure, _isMotorFailure);
                    SetActive(_descPressionHeatBatteryOthers.OverHeatedMotor, _isOverHeatedMotor);
                    SetActive(_descPressionHeatBatteryOthers.FuelFailure, _isFuelFailure);
                }
            }
        }

        private void RefreshMotorOil(DataBusObject dataBusObject)
        {
            if (ObjectUtil.IsNull(_descPressionHeatBatteryOthers.HeatNeedle.Pivot))
                return;

            if (_isEngineRunning && _keyState >= 0)
            {
                if (ioc.StaticInfo.HudData.keepHeatAngleInBounds)
                    coroutineService.StartCoroutine(this, SimulatedRotation(_descPressionHeatBatteryOthers.HeatNeedle, () => NeedleValueFor(DataBusKey.MotorOilTem)));
                else
                    coroutineService.StartCoroutine(this, SimulatedReverseRotation(_descPressionHeatBatteryOthers.HeatNeedle, () => NeedleValueFor(DataBusKey.MotorOilTem)));
            }
        }

        /// <summary>
        /// Updates the animation of the brake pressure gauge when brake pressure changes.
        /// Only applies rotation if the engine is running and the ignition key is not off.
        /// </summary>
        private void IndicatorsAnimationFloat(DataBusObject dataBusObject)
        {
            // Skip if the bar needle pivot is not assigned
            if (ObjectUtil.IsNull(_descPressionHeatBatteryOthers.BarNeedle.Pivot))
                return;

            // Animate the needle only if the engine is running and the ignition key is not off
            if (_isEngineRunning && _keyState >= 0)
                coroutineService.StartCoroutine(this, SimulatedRotation(_descPressionHeatBatteryOthers.BarNeedle, () => NeedleValueFor(DataBusKey.BrakePressure)));
        }

        /// <summary>
        /// Handles the ignition key state changes (OFF or ON) and displays or hides indicators accordingly.
        /// </summary>
        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            _keyState = (int)dataBusObject.Value;
            
            if (_keyState == 0 && !_isEngineRunning)
            {
                // Ignition on without engine running: show all indicators for 2 seconds
                coroutineService.StartCoroutine(this, InitialAnimation(2f));
            }
            else if (_keyState == -1)
            {
                // Key turned off: hide all indicators
                ForceDisplayIndicators(false);
            }
        }

        /// <summary>
        /// Displays all indicators temporarily for a given duration,
        /// and then restores their actual state.
        /// </summary>
        /// <param name="seconds">Duration to keep indicators visible</param>
        private IEnumerator<float> InitialAnimation(float seconds)
        {
            ForceDisplayIndicators(true);

            yield return CoroutineUtils.WaitForSeconds(seconds);

            if (_keyState == -1)
                yield break;
            DisplayIndicators();
        }

        /// <summary>
        /// Animates gauges and indicators based on whether the engine is running or not.
        /// </summary>
        /// <param name="dataBusObject">Object containing the engine running state</param>
        private void SimulatedRotation(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
            
            if (_keyState == -1 && !_isEngineRunning)
            {
                // Engine off and key off: reset gauges and hide all indicators
                InitialState();
                ForceDisplayIndicators(false);
            }
            else
            {
                if (!_isEngineRunning)
                    InitialState();
                else
                    SetDefaultValues();

                DisplayIndicators();
            }
        }

        private void SetDefaultValues()
        {
            if (ioc.StaticInfo.HudData.keepHeatAngleInBounds)
                coroutineService.StartCoroutine(this, SimulatedRotation(_descPressionHeatBatteryOthers.HeatNeedle, () => NeedleValueFor(DataBusKey.MotorOilTem)));
            else
                coroutineService.StartCoroutine(this, SimulatedReverseRotation(_descPressionHeatBatteryOthers.HeatNeedle, () => NeedleValueFor(DataBusKey.MotorOilTem)));

                    if (ObjectUtil.IsNotNull(_descPressionHeatBatteryOthers.BarNeedle.Pivot)) 
                coroutineService.StartCoroutine(this, SimulatedRotation(_descPressionHeatBatteryOthers.BarNeedle, () => NeedleValueFor(DataBusKey.BrakePressure)));

            DrawOilLevelBar(new DataBusObject(DataBusKey.OilLevel, GetValue(DataBusKey.OilLevel, 4)));
            DrawBatteryLevelBar(new DataBusObject(DataBusKey.BatteryLevel, GetValue(DataBusKey.BatteryLevel, 5)));
        }

        /// <summary>
        /// Updates the visual representation of oil level indicators based on a value from the data bus.
        /// </summary>
        private void DrawOilLevelBar(DataBusObject dataBusObject)
        {
            // Get the number of activated oil level bars from the data packet
            int activatedBars = (int)dataBusObject.Value;

            // Toggle the oil "OK" light on or off if it exists
            if (ObjectUtil.IsNotNull(_descPressionHeatBatteryOthers.OilOkLogo))
                SetActive(_descPressionHeatBatteryOthers.OilOkLogo, activatedBars > 0);

            // Loop through the level bars and enable/disable each one
            for (int i = 0; i < _descPressionHeatBatteryOthers.OilOKLevel.Length; i++)
            {
                SetActive(_descPressionHeatBatteryOthers.OilOKLevel[i], activatedBars > i);
            }
        }

        /// <summary>
        /// Updates the visual representation of battery level indicators.
        /// </summary>
        private void DrawBatteryLevelBar(DataBusObject dataBusObject)
        {
            // Get the number of activated battery level bars from the data packet
            int activatedBars = (int)dataBusObject.Value;

            // Toggle the battery "OK" light on or off if it exists
            if (ObjectUtil.IsNotNull(_descPressionHeatBatteryOthers.BatteryOkLogo))
                SetActive(_descPressionHeatBatteryOthers.BatteryOkLogo, activatedBars > 0);

            // Loop through the level bars and enable/disable each one
            for (int i = 0; i < _descPressionHeatBatteryOthers.BatteryOkLevel.Length; i++)
            {
                SetActive(_descPressionHeatBatteryOthers.BatteryOkLevel[i], activatedBars > i);
            }
        }
    }
}
