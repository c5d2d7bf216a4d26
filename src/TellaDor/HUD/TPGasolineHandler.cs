/*
 * Animates the fuel and engine temperature needles of a truck panel. On initialization, and
 * whenever the ignition key returns to -1, both needles are driven to zero. A key value of 0 or
 * more, or the engine starting, drives them to the current fill rate and temperature. Later fill
 * rate and temperature changes move the needles only while the engine runs and the key is
 * non-negative. Each move starts a coroutine that lerps the pivot's z rotation toward a target
 * that is recomputed every frame. A HUD setting chooses whether the fuel needle's angles go
 * through KeepAngleInBounds.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.HUD
{
    public class TPGasolineHandler : TruckPanelHandler
    {
        private bool _isEngineRunning;

        private HDES_TP_Gasoline _descGasoline;

        /// <summary>
        /// Stays -1 until an ignition key value arrives, and the fill rate and temperature handlers
        /// ignore updates while it is negative.
        /// </summary>
        private int _keyState = -1;

        /// <summary>
        /// The descriptor must be fetched before InitialState, which reads its needles. The needles
        /// are zeroed only after base initialization.
        /// </summary>
        public override void InitializeComponent(IHScreen hScreen, IHComponentDescriptor descriptor)
        {
            _descGasoline = GetComponent<HDES_TP_Gasoline>();
            base.InitializeComponent(hScreen, descriptor);
            InitialState();
        }

        private void InitialState()
        {
            // A needle without a pivot is skipped, so a panel may have only one of the two gauges.
            if (ObjectUtil.IsNotNull(_descGasoline.FuelNeedle.Pivot))
            {
                if (ioc.StaticInfo.HudData.keepGasolineAngleInBounds)
                    coroutineService.StartCoroutine(this, SimulatedRotation(_descGasoline.FuelNeedle, () => 0f));
                else
                    coroutineService.StartCoroutine(this, SimulatedReverseRotation(_descGasoline.FuelNeedle, () => 0f));
            }

            if (ObjectUtil.IsNotNull(_descGasoline.EngineTemperatureNeedle.Pivot))
                coroutineService.StartCoroutine(this, SimulatedRotation(_descGasoline.EngineTemperatureNeedle, () => 0f));
        }

        #region DataBus Methods

        #region Subscribing Methods

        /// <summary>
        /// Subscribes to the events of the DataBus.
        /// </summary>
        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, SimulatedRotation);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.SubscribeOnChangeValue(DataBusKey.EngineTemperature, RefreshEngineTemperature);
            databus.SubscribeOnChangeValue(DataBusKey.FillRate, RefreshFillRate);
        }

        #endregion

        #region Unsubscribing Methods

        /// <summary>
        /// Unsubscribes from the events of the DataBus.
        /// </summary>
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, SimulatedRotation);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineTemperature, RefreshEngineTemperature);
            databus.UnsubscribeOnChangeValue(DataBusKey.FillRate, RefreshFillRate);
        }

        #endregion

        #endregion

        private void RefreshFillRate(DataBusObject obj)
        {
            if (ObjectUtil.IsNull(_descGasoline.FuelNeedle.Pivot)) return;

            // Fill rate updates are ignored while the engine is off or the key is negative. The
            // needle then stays where the last animation left it.
            if (_isEngineRunning && !(_keyState < 0))
            {
                if (ioc.StaticInfo.HudData.keepGasolineAngleInBounds)
                    coroutineService.StartCoroutine(this,
                        SimulatedRotation(_descGasoline.FuelNeedle, () => NeedleValueFor(DataBusKey.FillRate)));
                else
                    coroutineService.StartCoroutine(this,
                        SimulatedReverseRotation(_descGasoline.FuelNeedle, () => NeedleValueFor(DataBusKey.FillRate)));
            }
        }

        private void RefreshEngineTemperature(DataBusObject obj)
        {
            if (ObjectUtil.IsNull(_descGasoline.EngineTemperatureNeedle.Pivot)) return;

            if (_isEngineRunning && !(_keyState < 0))
            {

                // The lambda reads the DataBus again on every frame, so a coroutine that is still
                // running follows later temperature changes.
                coroutineService.StartCoroutine(this,
                    SimulatedRotation(_descGasoline.EngineTemperatureNeedle,
                        () => NeedleValueFor(DataBusKey.EngineTemperature)));
            }
        }

        //Initial animation while the engine is off and the key goes forward.
        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            _keyState = (int)dataBusObject.Value;

            // Any key position of 0 or more sweeps both needles to their live values. Other
            // negative values leave them untouched.
            if (_keyState >= 0)
            {
                if (ObjectUtil.IsNotNull(_descGasoline.FuelNeedle.Pivot))
                {
                    if (ioc.StaticInfo.HudData.keepGasolineAngleInBounds)
                        coroutineService.StartCoroutine(this,
                            SimulatedRotation(_descGasoline.FuelNeedle, () => NeedleValueFor(DataBusKey.FillRate)));
                    else
                        coroutineService.StartCoroutine(this,
                            SimulatedReverseRotation(_descGasoline.FuelNeedle,
                                () => NeedleValueFor(DataBusKey.FillRate)));
                }

                if (ObjectUtil.IsNotNull(_descGasoline.EngineTemperatureNeedle.Pivot))
                {
                    coroutineService.StartCoroutine(this,
                        SimulatedRotation(_descGasoline.EngineTemperatureNeedle,
                            () => NeedleValueFor(DataBusKey.EngineTemperature)));
                }
            }
            else if (_keyState == -1)
            {
                // Returning the key to -1 drives both needles back to zero.
                InitialState();
            }
        }

        /// <summary>
        /// Despite its name, this is the EngineRunning handler. When the engine starts, it replays
        /// the key animation using the current ignition key value, read with 0 as the second
        /// argument.
        /// </summary>
        private void SimulatedRotation(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;

            if (_isEngineRunning)
                IndicatorsAnimation(new DataBusObject(DataBusKey.IgnitionKey,
                    GetValue(DataBusKey.IgnitionKey, 0)));
        }

        private IEnumerator<float> SimulatedReverseRotation(AbstractHComponentDescriptor.Needle needle,
            Func<float> value)
        {
            // Unlike SimulatedRotation, no angle here passes through KeepAngleInBounds, so the
            // lerp works on the raw localEulerAngles value.
            var currentValue = needle.Pivot.localEulerAngles.z;
            var destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, value));

            // Stops once the needle is within 0.1 of the target. Until then, each frame moves it
            // by the fraction _needleVelocity * Time.deltaTime of the remaining gap. For example,
            // with a fraction of 0.1 it goes from 0 toward 90 to 9, then 17.1.
            while (Math.Abs(destinationValue - currentValue) > 0.1f)
            {
                destinationValue =
                    CalculateRotation(needle, CalculateNeedleValue(needle, value));

                yield return CoroutineUtils.WaitForTheNextFrame();

                currentValue = Mathf.Lerp(currentValue, destinationValue,
                    _needleVelocity * Time.deltaTime);
                SetRotation(needle.Pivot, currentValue);
            }
        }

        private IEnumerator<float> SimulatedRotation(AbstractHComponentDescriptor.Needle needle,
            Func<float> value)
        {
            // The start angle and every step go through KeepAngleInBounds. The first loop check
            // uses the unmapped destination, and every iteration after that maps it too.
            var currentValue = KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
            var destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, value));

            while (Math.Abs(destinationValue - currentValue) > 0.1f)
            {
                destinationValue =
                    KeepAngleInBounds(CalculateRotation(needle, CalculateNeedleValue(needle, value)));

                yield return CoroutineUtils.WaitForTheNextFrame();

                currentValue = KeepAngleInBounds(Mathf.Lerp(currentValue, destinationValue,
                    _needleVelocity * Time.deltaTime));
                SetRotation(needle.Pivot, currentValue);
            }
        }
    }
}
