using System.Collections.Generic;
using UnityEngine.UI;

// The project's base of the light-indicator panels of the other vehicles (pickup, dumper, bulldozer...): the
// indicators follow the ignition key (a lamp check when the key is turned with the engine off, all off with the key
// out), the lights shown only with power, and the blinkers blink while their lights or the warning lights are on.
namespace TellaDor.HUD
{
    public abstract class MSPLightsHandler : TruckPanelHandler
    {
        protected const float BlinkRate = 0.3f;
        protected const float InitialAnimationSeconds = 2f;

        protected int _keyState = -1;
        protected bool _isEngineRunning;
        protected bool _isInitialAnimation;

        private bool _isLeftBlinking;
        private bool _isRightBlinking;
        private IEnumerator<float> _leftBlinkCoroutine;
        private IEnumerator<float> _rightBlinkCoroutine;

        protected abstract void DisplayIndicators(bool state);

        protected abstract void ForceDisplayIndicators(bool state);

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            _keyState = GetValue(DataBusKey.IgnitionKey, -1);
            _isEngineRunning = GetValue(DataBusKey.EngineRunning, false);
            if (HasPower()) DisplayIndicators(false);
            else ForceDisplayIndicators(false);
        }

        protected bool HasPower()
        {
            return _isEngineRunning || _keyState == 0;
        }

        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            if (HasPower())
            {
                base.ApplyOnPanel(dataBusObject);
            }
            else
            {
                foreach (Image image in sprites[dataBusObject.Id])
                    SetActive(image, false);
            }
        }

        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            _keyState = (int)dataBusObject.Value;
            if (_keyState == 0 && !_isEngineRunning)
                coroutineService.StartCoroutine(this, InitialAnimation(InitialAnimationSeconds));
            else if (_keyState == -1 && !_isEngineRunning)
                ForceDisplayIndicators(false);
        }

        private IEnumerator<float> InitialAnimation(float seconds)
        {
            _isInitialAnimation = true;
            ForceDisplayIndicators(true);
            yield return CoroutineUtils.WaitForSeconds(seconds);
            if (_keyState != -1)
                DisplayIndicators(false);
            _isInitialAnimation = false;
        }

        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
            if (_keyState == -1 && !_isEngineRunning)
                ForceDisplayIndicators(false);
            else
                DisplayIndicators(false);
        }

        private bool IsOn(DataBusKey id)
        {
            DataBusObject data;
            return databus.TryRead(id, out data) && data.Value is bool && (bool)data.Value;
        }

        /// <summary>Starts or stops the blinking of the two blinker lamps after the bus values; called every frame.</summary>
        protected void CheckBlinkers(Image leftBlinker, Image rightBlinker)
        {
            if (!_isInitialAnimation && HasPower())
            {
                bool isLeftOn = IsOn(DataBusKey.LeftBlinkerLights);
                bool isRightOn = IsOn(DataBusKey.RightBlinkerLights);
                bool isWarningOn = IsOn(DataBusKey.WarningLights);

                if (_isLeftBlinking && !(isLeftOn || isWarningOn)) _isLeftBlinking = false;
                if (_isRightBlinking && !(isRightOn || isWarningOn)) _isRightBlinking = false;

                if (isWarningOn && !(_isLeftBlinking && _isRightBlinking))
                {
                    // restart both so that they blink together
                    StopBlinkCoroutines();
                    _leftBlinkCoroutine = Blink(leftBlinker, true);
                    coroutineService.StartCoroutine(this, _leftBlinkCoroutine);
                    _rightBlinkCoroutine = Blink(rightBlinker, false);
                    coroutineService.StartCoroutine(this, _rightBlinkCoroutine);
                    return;
                }

                if (isLeftOn && !_isLeftBlinking)
                {
                    _leftBlinkCoroutine = Blink(leftBlinker, true);
                    coroutineService.StartCoroutine(this, _leftBlinkCoroutine);
                }

                if (isRightOn && !_isRightBlinking)
                {
                    _rightBlinkCoroutine = Blink(rightBlinker, false);
                    coroutineService.StartCoroutine(this, _rightBlinkCoroutine);
                }
            }
            else if (_isLeftBlinking || _isRightBlinking)
            {
                StopBlinkCoroutines();
                _isLeftBlinking = false;
                _isRightBlinking = false;
                SetActive(leftBlinker, false);
                SetActive(rightBlinker, false);
            }
        }

        private void StopBlinkCoroutines()
        {
            if (_leftBlinkCoroutine != null) coroutineService.StopCoroutine(this, _leftBlinkCoroutine);
            if (_rightBlinkCoroutine != null) coroutineService.StopCoroutine(this, _rightBlinkCoroutine);
        }

        private IEnumerator<float> Blink(Image blinker, bool left)
        {
            bool lit = false;
            SetActive(blinker, false);
            if (left) _isLeftBlinking = true; else _isRightBlinking = true;

            while (left ? _isLeftBlinking : _isRightBlinking)
            {
                lit = !lit;
                SetActive(blinker, lit);
                yield return CoroutineUtils.WaitForSeconds(BlinkRate);
            }
            SetActive(blinker, false);
        }
    }
}
