using System.Collections.Generic;
using UnityEngine.UI;

// The project's base of the gauge panels of the other vehicles (dumper, pickup...): the bars follow the ignition key
// (all lit for a lamp check when the key is turned with the engine off, all off with the key out) and can be drawn
// from a bus value or from a fixed value.
namespace TellaDor.HUD
{
    public abstract class MSPIndicatorsHandler : TruckPanelHandler
    {
        protected const float InitialAnimationSeconds = 2f;

        protected int _keyState = -1;
        protected bool _isEngineRunning;
        protected bool _isInitialAnimation;

        protected abstract void DisplayIndications(bool state);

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
            _isInitialAnimation = false;
            if (_keyState == -1)
                yield break;
            DisplayIndications(false);
        }

        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
            if (_keyState == -1 && !_isEngineRunning)
                ForceDisplayIndicators(false);
            else if (!_isInitialAnimation)
                DisplayIndications(false);
        }

        protected void EnableBar(Image[] barComponents, bool state)
        {
            if (barComponents == null) return;
            for (int i = 0; i < barComponents.Length; i++)
                SetActive(barComponents[i], state);
        }

        /// <summary>Draws a bar for a fixed value (gauges the vehicle model does not feed).</summary>
        protected void DrawBarFakeValues(float value, AbstractHComponentDescriptor.Bar bar)
        {
            if (_keyState == -1 && !_isEngineRunning) return;
            float step = (bar.MaxValue - bar.MinValue) / bar.BarComponents.Length;
            for (int i = 0; i < bar.BarComponents.Length; i++)
                SetActive(bar.BarComponents[i], value >= step * i + bar.MinValue);
        }
    }
}
