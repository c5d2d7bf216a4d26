/*
 * Drives the instructor's mirror of the vehicle dashboard. It shows the automatic selector
 * position, the manual gear, the hand brake lamp and a three-digit speed readout, each as a set of
 * LED game objects switched on or off. Values arrive from the data bus and are cached in the
 * private fields. Every display refresh reads those fields, so a change in engine state can redraw
 * all of them at once. While the engine is reported as not running, every LED group is forced off
 * whatever the cached values are. InitializeComponent must run before any bus event, because the
 * handlers dereference instructorDescriptor.
 */
using DG.Tweening;
using Rewired.Utils.Interfaces;
using TellaDor.Diagnostics;
using TellaDor.Extensions;
using TellaDor.Services;
using System;
using UnityEngine;
using UnityEngine.UI;
using VehicleDatabase;
using static VehiclePhysics.Gearbox;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_IG_InstructorPanel : AbstractHComponent
    {
        #region Variables
        [Inject]
        protected IDataBusService databus;
        /// <summary>
        /// Set by the cast in InitializeComponent. It holds the gears, littleGear, handBrake and
        /// velocity LED groups that every refresh method writes to.
        /// </summary>
        private HDES_IG_InstructorPanel instructorDescriptor;

        private int _gear;
        private int _automaticGear;
        private bool _isEngineRunning;
        private bool _isHandBrake;
        private float _velocity;

        #endregion

        #region Public Methods
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            instructorDescriptor = descriptor as HDES_IG_InstructorPanel;
            databus.SubscribeOnChangeValue(DataBusKey.AutomaticGear, SetGear);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.HandBrake, SetHandBrake);
            databus.SubscribeOnChangeValue(DataBusKey.Velocity, SetVelocity);
            databus.SubscribeOnChangeValue(DataBusKey.Gear, SetGear);

            _isHandBrake = false;
            _isEngineRunning = false;
            _automaticGear = 0;
            _gear = 0;
            _velocity = 0;
            IsEngineRunning(new DataBusObject(DataBusKey.EngineRunning, false));
            SetGear(new DataBusObject(DataBusKey.AutomaticGear, GetValue(DataBusKey.AutomaticGear, _automaticGear)));
            SetGear(new DataBusObject(DataBusKey.Gear, GetValue(DataBusKey.Gear, _gear)));
            SetHandBrake(new DataBusObject(DataBusKey.HandBrake, GetValue(DataBusKey.HandBrake, _isHandBrake)));
            SetVelocity(new DataBusObject(DataBusKey.Velocity, GetValue(DataBusKey.Velocity, _velocity)));
        }

        public override void ShowComponent(object screenData)
        {

        }
        #endregion

        #region Private Methods
        private void OnDisable()
        {
            // Removes the handlers added in InitializeComponent. Only another InitializeComponent
            // call adds them again.
            databus.UnsubscribeOnChangeValue(DataBusKey.AutomaticGear, SetGear);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.HandBrake, SetHandBrake);
            databus.UnsubscribeOnChangeValue(DataBusKey.Velocity, SetVelocity);
            databus.UnsubscribeOnChangeValue(DataBusKey.Gear, SetGear);
        }

        #region HandBreak
        private void SetHandBrake(DataBusObject dataBusObject)
        {
            // A value that is not a bool keeps the previous hand brake state but still triggers a
            // redraw.
            if (dataBusObject.Value is bool) _isHandBrake = (bool)dataBusObject.Value;
            SetHandBrake();
        }

        private void SetHandBrake()
        {
            if (_isEngineRunning)
            {
                HUDTools.SetActive(instructorDescriptor.handBrake.gameObject, _isHandBrake);
            }
            else
            {
                HUDTools.SetActive(instructorDescriptor.handBrake.gameObject, false);//If Engine Stall HandBreakARrow in OFF.
            }
        }
        #endregion

        #region IsEngineRunning

        /// <summary>
        /// Engine state gates all three displays, so each one is redrawn whenever it changes. The
        /// value is cast directly and must be a bool.
        /// </summary>
        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
            SetGear();
            SetHandBrake();
            SetVelocity();
        }

        #endregion

        #region Gear
        private void SetGear(DataBusObject data)
        {
            // Only the field matching the event's key changes. The other gear keeps its cached
            // value.
            _automaticGear = data.Id.Equals(DataBusKey.AutomaticGear) ? (int)data.Value : _automaticGear;
            _gear = data.Id.Equals(DataBusKey.Gear) ? (int)data.Value : _gear;
            SetGear();
        }


        private void SetGear()
        {
            if (_isEngineRunning)
            {
                SetAutomaticGear(instructorDescriptor.gears);
                SetGear(instructorDescriptor.littleGear, _gear);
            }
            else
            {
                ShutOffGear(instructorDescriptor.gears);
                ShutOffGear(instructorDescriptor.littleGear);
            }
        }
        /// <summary>
        /// Maps the selector to one lit LED: P to 0, R to 1, N to 2, D to 3. Any other value gives
        /// -1, which leaves every LED off.
        /// </summary>
        private void SetAutomaticGear(AbstractHComponentDescriptor.LedGear ledGear)
        {
            int index;
            switch ((AutomaticGear)_automaticGear)
            {
                case AutomaticGear.P: index = 0; break;
                case AutomaticGear.R: index = 1; break;
                case AutomaticGear.N: index = 2; break;
                case AutomaticGear.D: index = 3; break;
                default: index = -1; break;
            }

            for (int i = 0; i < instructorDescriptor.gears.Numbers.Length; i++)
                HUDTools.SetActive(ledGear.Numbers[i].gameObject, i == index);
        }

        private void SetGear(AbstractHComponentDescriptor.LedGear ledGear, int gear)
        {
            var userhelper = databus.Read<UserVehicleHelper>(DataBusKey.VehicleStaticInfo);
            int multiplier = userhelper.HudData.multiplier;
            // The vehicle's HUD multiplier folds several gears onto one digit. An arrow then tells
            // them apart. With multiplier 2, gear 3 is odd, so index = (3+1)/2 = 2 and the short
            // arrow lights. Gear 4 is even, so index = 4/2 = 2 and the long arrow lights.
            bool gearDividerIsOdd = System.Math.Abs(gear) % multiplier == 1;

            // With a multiplier of 1 the remainder is always 0, so the index equals the gear and
            // both arrows stay dark.
            if (multiplier == 1) { HUDTools.SetActive(ledGear.ShortGearArrow.gameObject, false); HUDTools.SetActive(ledGear.LongGearArrow.gameObject, false); }
            else
            {
                HUDTools.SetActive(ledGear.ShortGearArrow.gameObject, gearDividerIsOdd && gear != 0 && !(gear < 0));
                HUDTools.SetActive(ledGear.LongGearArrow.gameObject, !gearDividerIsOdd && gear != 0 && !(gear < 0));
            }

            int index = gearDividerIsOdd ? gear + 1 : gear;
            index = index / multiplier;
            // A negative gear sets index 9, but the loop below also requires a non-negative gear.
            // So in that case no number is lit, and neither arrow is either.
            index = (gear < 0) ? 9 : index;

            for (int i = 0; i < ledGear.Numbers.Length; i++)
                HUDTools.SetActive(ledGear.Numbers[i].gameObject, i == index && !(gear < 0));
        }

        private void ShutOffGear(AbstractHComponentDescriptor.LedGear ledGear)
        {
            // The arrows are checked for null here, so a LedGear without arrows, such as the
            // automatic selector group, can still be shut off.
            if (ObjectUtil.IsNotNull(ledGear.LongGearArrow)) HUDTools.SetActive(ledGear.LongGearArrow.gameObject, false);
            if (ObjectUtil.IsNotNull(ledGear.ShortGearArrow)) HUDTools.SetActive(ledGear.ShortGearArrow.gameObject, false);
            foreach (var number in ledGear.Numbers)
                HUDTools.SetActive(number.gameObject, false);
        }
        #endregion

        #region GetValue
        private T GetValue<T>(DataBusKey id, T defaultValue)
        {
            DataBusObject data;
            // If the key has never been written, the caller's default is returned. Otherwise the
            // stored value is cast to T, which must match its runtime type.
            return databus.TryRead(id, out data) ? (T)data.Value : defaultValue;
        }

        #endregion

        #region Velocity
        private void SetVelocity(DataBusObject data)
        {
            // Events for other keys leave the cached speed as it is and only trigger a redraw.
            _velocity = data.Id.Equals(DataBusKey.Velocity) ? (float)data.Value : _velocity;
            SetVelocity();
        }

        private void SetVelocity()
        {
            if (_isEngineRunning)
            {
                SetKilometersPerHour(instructorDescriptor.velocity, _velocity);
            }
            else
            {
                ShutOffKilometer(instructorDescriptor.velocity);
            }
        }

        private void SetKilometersPerHour(AbstractHComponentDescriptor.LedKilometer ledKilometer, float kilometer)
        {
            // Splits the integer part of the speed into digits, ignoring the sign. For 123.7: unit
            // = 3, ten = 12, decena = 2, ten becomes 1, hundred = 1. Each digit lights the LED at
            // the matching index.
            int unit = System.Math.Abs((int)kilometer) % 10;
            int ten = System.Math.Abs((int)kilometer) / 10;
            int decena = System.Math.Abs(ten) % 10;
            ten = System.Math.Abs(ten) / 10;
            int hundred = System.Math.Abs(ten) % 10;

            // The unit label is shown only for a strictly positive speed, so it is hidden at 0 and
            // for negative values.
            if (ledKilometer.KilometerUnit != null)
                HUDTools.SetActive(ledKilometer.KilometerUnit.gameObject, kilometer > 0);

            for (int i = 0; i < ledKilometer.NumbersHundred.Length; i++)
                HUDTools.SetActive(ledKilometer.NumbersHundred[i].gameObject, i == hundred);

            for (int i = 0; i < ledKilometer.NumbersTen.Length; i++)
                HUDTools.SetActive(ledKilometer.NumbersTen[i].gameObject, i == decena);

            for (int i = 0; i < ledKilometer.NumbersUnit.Length; i++)
                HUDTools.SetActive(ledKilometer.NumbersUnit[i].gameObject, i == unit);
        }

        private void ShutOffKilometer(AbstractHComponentDescriptor.LedKilometer ledKilometer)
        {
            if (ledKilometer.KilometerUnit != null)
                HUDTools.SetActive(ledKilometer.KilometerUnit.gameObject, false);

            foreach (var number in ledKilometer.NumbersHundred)
                HUDTools.SetActive(number.gameObject, false);

            foreach (var number in ledKilometer.NumbersTen)
                HUDTools.SetActive(number.gameObject, false);

            foreach (var number in ledKilometer.NumbersUnit)
                HUDTools.SetActive(number.gameObject, false);
        }

        #endregion

        #endregion
    }
}
