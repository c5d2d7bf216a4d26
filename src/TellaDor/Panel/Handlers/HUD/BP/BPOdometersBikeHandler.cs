/*
 * Renders two rolling digit counters on a bike panel from data bus values: the odometer on a
 * six-digit display and the distance traveled on a four-digit display. Each incoming value is
 * split into decimal digits. For each digit position, the one image whose index matches that digit
 * is shown, and the unit, ten and hundred sliders are shifted so the lower digits roll toward the
 * next. SetOdometer and SetDistanceTraveled are the bus handlers. The indicator methods reset the
 * cached odometer and redraw both counters from values fetched through GetValue.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Mathf = UnityEngine.Mathf;

namespace TellaDor.HUD
{
    public class BPOdometersBikeHandler : TruckPanelHandler
    {
        #region Attributes

        private float _odometer = 0f;
        private float _distanceTraveled = 0f;
        private bool _isIgnitionKey = false;
        private bool _isEngineRunning;
        private int _keyState;
        protected HDES_BP_Odometers _descOdometersBike;

        #endregion

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            // The descriptor is read before subscribing because both handlers draw into it as soon
            // as a value arrives.
            _descOdometersBike = GetComponent<HDES_BP_Odometers>();
            databus.SubscribeOnChangeValue(DataBusKey.Odometer, SetOdometer);
            databus.SubscribeOnChangeValue(DataBusKey.DistanceTraveled, SetDistanceTraveled);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.Odometer, SetOdometer);
            databus.UnsubscribeOnChangeValue(DataBusKey.DistanceTraveled, SetDistanceTraveled);
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();

            // Passing false here also calls ForceDisplayIndicators(false), so at startup the
            // counters are drawn twice with the ignition flag cleared.
            IsEngineRunning(new DataBusObject(DataBusKey.EngineRunning, false));
            ForceDisplayIndicators(false);
        }

        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            this._keyState = (int) dataBusObject.Value;

            // A key state of 0 with the engine off runs a two-second display of the counters. Any
            // other key state, or a running engine, changes nothing but the stored key state.
            if (_keyState == 0)
            {
                if (!_isEngineRunning)
                {
                    coroutineService.StartCoroutine(this, InitialAnimation(2f));
                }
            }
        }

        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool) dataBusObject.Value;

            // When the engine stops, the counters are redrawn with the ignition flag cleared.
            if (!_isEngineRunning)
            {
                ForceDisplayIndicators(false);
            }
        }

        /// <summary>
        /// Shows the counters with the ignition flag set, waits the given seconds, then redraws
        /// them with the flag cleared.
        /// </summary>
        IEnumerator<float> InitialAnimation(float seconds)
        {
            ForceDisplayIndicators(true);
            yield return CoroutineUtils.WaitForSeconds(seconds);
            DisplayIndicators(false);
        }

        private void DisplayIndicators(bool state)
        {
            // Clears the ignition flag whatever state is passed, then redraws both counters from
            // the values GetValue returns.
            _isIgnitionKey = false;
            // Resetting to 0 makes 0 the default passed to GetValue for the odometer.
            _odometer = 0f;
            SetOdometer(new DataBusObject(DataBusKey.Odometer, GetValue(DataBusKey.Odometer, _odometer)));
            SetDistanceTraveled(new DataBusObject(DataBusKey.DistanceTraveled, GetValue(DataBusKey.DistanceTraveled, 0f)));
        }

        private void ForceDisplayIndicators(bool state)
        {
            _isIgnitionKey = state;
            _odometer = 0f;
            SetOdometer(new DataBusObject(DataBusKey.Odometer, GetValue(DataBusKey.Odometer, _odometer)));
            SetDistanceTraveled(new DataBusObject(DataBusKey.DistanceTraveled, GetValue(DataBusKey.DistanceTraveled, 0f)));
        }

        private void SetDistanceTraveled(DataBusObject data)
        {
            // A bus object for any other key leaves the cached distance unchanged and just redraws
            // it.
            _distanceTraveled = data.Id.Equals(DataBusKey.DistanceTraveled)
                ? (float) data.Value
                : _distanceTraveled;
            SetKilometer(_descOdometersBike.DistanceTraveled, _distanceTraveled);
        }

        private void SetOdometer(DataBusObject data)
        {
            // As with distance, a bus object for another key only redraws the cached odometer,
            // here on the six-digit display.
            _odometer = data.Id.Equals(DataBusKey.Odometer)
                ? (float) data.Value
                : _odometer;
            SetExtendedKilometer(_descOdometersBike.Odometer, _odometer);
        }

        private void SetKilometer(AbstractHComponentDescriptor.LedBikeKilometer ledKilometer, float kilometer)
        {
            // Digits come from the magnitude of the integer part: the int cast truncates toward
            // zero and Math.Abs drops the sign. For 1234.5 the unit digit is 4; then 123 gives ten
            // digit 3, 12 gives hundred digit 2 and 1 gives thousand digit 1. Digits above the
            // fourth are dropped, so 12345 shows as 2345.
            int unitNumber = Math.Abs((int) kilometer) % 10;
            int firstNumber = Math.Abs((int) kilometer) / 10;
            int secondNumber = Math.Abs(firstNumber) % 10;
            firstNumber = Math.Abs(firstNumber) / 10;
            int thirdNumber = Math.Abs(firstNumber) % 10;
            firstNumber = Math.Abs(firstNumber) / 10;
            int fourthNumber = Math.Abs(firstNumber) % 10;


            // The fractional part rolls the unit slider between digits, with digits 20 units
            // apart. For 1234.5 the remainder is 0.5, so the slider y is 4 * 20 + 20 * 0.5 = 90.
            // For a negative value the remainder is negative too.
            float floatRemainder = kilometer - (float) Math.Truncate(kilometer);


            //preset for numbers ordering
            ledKilometer
                    .UnitSlider.anchoredPosition = new Vector3(ledKilometer.UnitSlider.anchoredPosition.x,
                        unitNumber * 20 + (20 * floatRemainder));
            // This uses integer arithmetic. For 1234.5 the ten slider y is 3 * 20 + 80 / 10 = 68,
            // so the ten slider steps forward 2 units per unit digit rather than continuously.
            ledKilometer
                .TenSlider.anchoredPosition = new Vector3(ledKilometer.TenSlider.anchoredPosition.x,
                    secondNumber * 20 + 20 * unitNumber / 10);
            // For 1234.5 the hundred slider y is 2 * 20 + 60 / 10 = 46. The thousand digit has no
            // slider and only switches images.
            ledKilometer
                .HundredSlider.anchoredPosition = new Vector3(ledKilometer.HundredSlider.anchoredPosition.x,
                    thirdNumber * 20 + 20 * secondNumber / 10);


            //initialize lists
            for (int i = 0; i < ledKilometer.NumbersUnit.Length; i++)
            {
                // Only the image whose index equals the digit is shown; an array shorter than 10
                // shows no image for the larger digits.
                SetActive(ledKilometer.NumbersUnit[i], i == unitNumber);
            }

            for (int i = 0; i < ledKilometer.NumbersTen.Length; i++)
            {
                SetActive(ledKilometer.NumbersTen[i], i == secondNumber);
            }

            for (int i = 0; i < ledKilometer.NumbersHundred.Length; i++)
            {
                SetActive(ledKilometer.NumbersHundred[i], i == thirdNumber);
            }

            for (int i = 0; i < ledKilometer.NumbersUnitThousand.Length; i++)
            {
                SetActive(ledKilometer.NumbersUnitThousand[i], i == fourthNumber);
            }
        }

        private void SetExtendedKilometer(AbstractHComponentDescriptor.LedExtendedBikeKilometer ledKilometer, float kilometer)
        {
            // Same digit split as SetKilometer, extended to six places, so 1234567 shows as
            // 234567. Again only the unit, ten and hundred positions have sliders.
            int unitNumber = Math.Abs((int) kilometer) % 10;
            int firstNumber = Math.Abs((int) kilometer) / 10;
            int secondNumber = Math.Abs(firstNumber) % 10;
            firstNumber = Math.Abs(firstNumber) / 10;
            int thirdNumber = Math.Abs(firstNumber) % 10;
            firstNumber = Math.Abs(firstNumber) / 10;
            int fourthNumber = Math.Abs(firstNumber) % 10;
            firstNumber = Math.Abs(firstNumber) / 10;
            int fifthNumber = Math.Abs(firstNumber) % 10;
            firstNumber = Math.Abs(firstNumber) / 10;
            int sixthNumber = Math.Abs(firstNumber) % 10;
            firstNumber = Math.Abs(firstNumber) / 10;


            float floatRemainder = kilometer - (float) Math.Truncate(kilometer);


            //preset for numbers ordering
            ledKilometer
                .UnitSlider.anchoredPosition = new Vector3(ledKilometer.UnitSlider.anchoredPosition.x,
                    unitNumber * 20 + (20 * floatRemainder));
            ledKilometer
                .TenSlider.anchoredPosition = new Vector3(ledKilometer.TenSlider.anchoredPosition.x,
                    secondNumber * 20 + 20 * unitNumber / 10);
            ledKilometer
                .HundredSlider.anchoredPosition = new Vector3(ledKilometer.HundredSlider.anchoredPosition.x,
                    thirdNumber * 20 + 20 * secondNumber / 10);


            //initialize lists
            for (int i = 0; i < ledKilometer.NumbersUnit.Length; i++)
            {
                SetActive(ledKilometer.NumbersUnit[i], i == unitNumber);
            }

            for (int i = 0; i < ledKilometer.NumbersTen.Length; i++)
            {
                SetActive(ledKilometer.NumbersTen[i], i == secondNumber);
            }

            for (int i = 0; i < ledKilometer.NumbersHundred.Length; i++)
            {
                SetActive(ledKilometer.NumbersHundred[i], i == thirdNumber);
            }

            for (int i = 0; i < ledKilometer.NumbersUnitThousand.Length; i++)
            {
                SetActive(ledKilometer.NumbersUnitThousand[i], i == fourthNumber);
            }

            for (int i = 0; i < ledKilometer.NumbersTenThousand.Length; i++)
            {
                // The ten-thousand and hundred-thousand positions only switch images, like the
                // thousand position.
                SetActive(ledKilometer.NumbersTenThousand[i], i == fifthNumber);
            }

            for (int i = 0; i < ledKilometer.NumbersHundredThousand.Length; i++)
            {
                SetActive(ledKilometer.NumbersHundredThousand[i], i == sixthNumber);
            }
        }

        /// <summary>
        /// Hides every digit image of a four-digit counter and leaves the slider positions as they
        /// are.
        /// </summary>
        private void ShutOffKilometer(AbstractHComponentDescriptor.LedBikeKilometer ledKilometer)
        {
            foreach (Image img in ledKilometer.NumbersHundred)
            {
                SetActive(img, false);
            }

            foreach (Image img in ledKilometer.NumbersTen)
            {
                SetActive(img, false);
            }

            foreach (Image img in ledKilometer.NumbersUnit)
            {
                SetActive(img, false);
            }

            foreach (Image img in ledKilometer.NumbersUnitThousand)
            {
                SetActive(img, false);
            }
        }

        /// <summary>
        /// Hides every digit image of a six-digit counter; the slider positions are unchanged.
        /// </summary>
        private void ShutOffExtendedKilometer(AbstractHComponentDescriptor.LedExtendedBikeKilometer ledKilometer)
        {
            foreach (Image img in ledKilometer.NumbersHundred)
            {
                SetActive(img, false);
            }

            foreach (Image img in ledKilometer.NumbersTen)
            {
                SetActive(img, false);
            }

            foreach (Image img in ledKilometer.NumbersUnit)
            {
                SetActive(img, false);
            }

            foreach (Image img in ledKilometer.NumbersHundredThousand)
            {
                SetActive(img, false);
            }

            foreach (Image img in ledKilometer.NumbersTenThousand)
            {
                SetActive(img, false);
            }

            foreach (Image img in ledKilometer.NumbersUnitThousand)
            {
                SetActive(img, false);
            }
        }
    }
}
