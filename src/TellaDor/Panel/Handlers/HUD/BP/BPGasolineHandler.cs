/*
 * Drives a fuel gauge needle by starting and stopping per-frame coroutines that ease the needle
 * pivot toward a target angle. When the vehicle service reports ready, the ignition controller is
 * cached. After that, ignition key changes sweep the needle to the fill rate when the key goes
 * from Off to Drive, and back to zero when it returns to Off. A no-fuel breakdown drops the needle
 * to zero and makes ignition changes be ignored until the breakdown clears, when the needle rises
 * to value 1. The two rotation coroutines differ in whether angles pass through KeepAngleInBounds,
 * and they hand off to each other when the gap looks like a wrap-around.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using Zenject;
using IgnitionState = VehicleDynamics.IgnitionState;
using Mathf = UnityEngine.Mathf;

namespace TellaDor.HUD
{
    public class BPGasolineHandler : TruckPanelHandler
    {
        #region Attributes

        private IgnitionState lastState = IgnitionState.Off;
        private bool _isEngineRunning;
        private HDES_BP_Gasoline _descGasoline;
        /// <summary>
        /// Set while a no-fuel breakdown is active; while it is true, ignition key changes leave
        /// the needle untouched.
        /// </summary>
        private bool _isFuelFailure;

        #endregion

        #region Dependency Injection

        [Inject]
        private IVehicleService vehicleService;

        private IVehicle vehicleQuery;

        private IIgnitionController ignitionController;

        #endregion


        #region Methods

        /// <summary>
        /// Set by a rotation coroutine when it hands the needle to the other variant, so the
        /// coroutine it started does not hand straight back while the flag is still set; each
        /// coroutine clears it when it ends.
        /// </summary>
        private bool forced = false;

        #endregion


        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descGasoline = GetComponent<HDES_BP_Gasoline>();
            _needleVelocity = 2;

            vehicleService.SubscribeVehicleReady(onServiceReady);
            base.InitializeComponent(screen, descriptor);
        }

        private void onServiceReady()
        {
            vehicleQuery = vehicleService.MainVehicle.Dynamics;
            // IndicatorsAnimation dereferences this controller, so ignition key changes are
            // expected only after this callback has run.
            ignitionController = vehicleQuery.GetInteriorComponent<IIgnitionController>();
        }

        private void InitialState()
        {
            if (ObjectUtil.IsNotNull(_descGasoline.FuelNeedle.Pivot))
            {
                // Stopping first keeps a single coroutine in charge of the needle; otherwise an
                // older sweep would keep pulling it toward its own target.
                coroutineService.StopAllCoroutines(this);

                if (vehicleService.StaticInfo.HudData.keepGasolineAngleInBounds)
                    coroutineService.StartCoroutine(this, SimulatedRotation(_descGasoline.FuelNeedle, () => 0));
                else
                    coroutineService.StartCoroutine(this, SimulatedReverseRotation(_descGasoline.FuelNeedle, () => 0));
            }
        }

        private void FinishState()
        {
            if (ObjectUtil.IsNotNull(_descGasoline.FuelNeedle.Pivot))
            {
                coroutineService.StopAllCoroutines(this);
                coroutineService.StartCoroutine(this, SimulatedRotation(_descGasoline.FuelNeedle, () => 1));
            }
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
        }

        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            // Returning here also skips updating lastState, so a key change made during a fuel
            // failure or block is not remembered as the previous state.
            if (_isFuelFailure || ignitionController.IsBlocked) return;

            //Stop Needle Animation if ignition key state is not ignition and was not ignition before
            if (ignitionController.Status != VehicleDynamics.IgnitionState.Ignite &&
                lastState != VehicleDynamics.IgnitionState.Ignite) coroutineService.StopAllCoroutines(this);

            // Only a direct Off to Drive step starts the sweep. Off, then Ignite, then Drive does
            // not, because lastState is Ignite when Drive arrives.
            if (lastState == VehicleDynamics.IgnitionState.Off &&
                ignitionController.Status == VehicleDynamics.IgnitionState.Drive)
            {
                if (ObjectUtil.IsNotNull(_descGasoline.FuelNeedle.Pivot))
                {
                    if (vehicleService.StaticInfo.HudData.keepGasolineAngleInBounds)
                        coroutineService.StartCoroutine(this,
                            SimulatedRotation(_descGasoline.FuelNeedle, () => NeedleValueFor(DataBusKey.FillRate)));
                    else
                        coroutineService.StartCoroutine(this,
                            SimulatedReverseRotation(_descGasoline.FuelNeedle,
                                () => NeedleValueFor(DataBusKey.FillRate)));
                }
            }
            else if (ignitionController.Status == VehicleDynamics.IgnitionState.Off)
            {
                InitialState();
            }

            lastState = ignitionController.Status;
        }

        IEnumerator<float> SimulatedReverseRotation(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            var currentValue = needle.Pivot.localEulerAngles.z;
            var destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, value));

            // localEulerAngles.z is reported in the range 0 to 360, so two nearby angles on either
            // side of zero, such as 355 and 5, differ by 350. A gap above 300 is treated as such a
            // wrap and handed to SimulatedRotation instead.
            if (Math.Abs(destinationValue - currentValue) > 300 && !forced)
            {
                forced = true;
                coroutineService.StartCoroutine(this, SimulatedRotation(needle, value));
            }
            else
            {
                while (Math.Abs(destinationValue - currentValue) > 0.1)
                {
                    // The target is recomputed every frame from the value delegate, so the needle
                    // follows the fill rate while it moves.
                    destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, value));
                    yield return CoroutineUtils.WaitForTheNextFrame();
                    // Each frame eases a fraction of the remaining gap. With _needleVelocity at 2
                    // and a 0.016 s frame, the needle covers about 3.2 percent of the gap, so it
                    // slows near the target and the loop ends once it is within 0.1 degrees.
                    currentValue = Mathf.Lerp(currentValue, destinationValue, _needleVelocity * Time.deltaTime);
                    SetRotation(needle.Pivot, currentValue);
                }
            }

            forced = false;
        }

        IEnumerator<float> SimulatedRotation(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            // Same loop as SimulatedReverseRotation, except that the start, the target and each
            // eased step pass through KeepAngleInBounds; a gap above 300 hands off to the reverse
            // variant.
            var currentValue = KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
            var destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, value));

            if (Math.Abs(destinationValue - currentValue) > 300 && !forced)
            {
                forced = true;
                coroutineService.StartCoroutine(this, SimulatedReverseRotation(needle, value));
            }
            else
            {
                while (Math.Abs(destinationValue - currentValue) > 0.1)
                {
                    destinationValue = KeepAngleInBounds(CalculateRotation(needle, CalculateNeedleValue(needle, value)));
                    yield return CoroutineUtils.WaitForTheNextFrame();
                    currentValue = KeepAngleInBounds(
                        Mathf.Lerp(currentValue, destinationValue, _needleVelocity * Time.deltaTime));
                    SetRotation(needle.Pivot, currentValue);
                }
            }

            forced = false;
        }

        private void OnVehicleBreakdown(DataBusObject dataBusObject)
        {
            if (dataBusObject.Value is Breakdown)
            {
                var isBrokenDown = ((Breakdown) dataBusObject.Value).IsBrokenDown;

                // Only the NoFuel breakdown moves this gauge. Clearing it animates the needle to
                // value 1 through FinishState, not back to the current fill rate.
                if (((Breakdown) dataBusObject.Value).Id == Id.NoFuel)
                {
                    _isFuelFailure = isBrokenDown;
                    if (_isFuelFailure) InitialState();
                    else FinishState();
                }
            }
        }

        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool) dataBusObject.Value;
        }
    }
}
