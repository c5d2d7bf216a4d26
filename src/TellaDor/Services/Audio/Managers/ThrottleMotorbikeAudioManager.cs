/*
 * Computes the motorbike's Rpm audio parameter each frame from engine rpm, throttle and clutch.
 * The engine, gearbox and input are fetched only when the vehicle reports ready, and UpdateManager
 * dereferences them, so it relies on OnVehicleReady having run first. Rising throttle sets the
 * parameter at once, while falling or steady throttle and a pulled clutch glide it over time using
 * two timers.
 */
using UnityEngine;
using Zenject;
using VehicleDynamics;

namespace TellaDor.Services.Audio.Managers
{
    public class ThrottleMotorbikeAudioManager : BaseAudioManager
    {
        /// <summary>
        /// lastValue holds the previous frame's throttle, t times the blend after a throttle rise,
        /// t2 times the clutch glide, and val is the value last set on a rising throttle.
        /// </summary>
        private float lastValue = 0;
        private float t = 0;
        private float rpmParameter = 0;
        private float valClutch = 0f;
        private float t2 = 0f;
        private float delay = 0.5f;
        private float val = 0f;

        public float minPercent = 0.5f;
        public float maxPercent = 0.8f;
        private float percent = 0f;

        float minClutch = 0.1f;
        #region Managers

        [Inject]
        private IVehicleService vehicleService;

        IVehicleInput input;
        IEngine engine;
        IGearbox gearBox;

        protected override void InitManager()
        {
            vehicleService.SubscribeVehicleReady(() => OnVehicleReady());
        }

        void OnVehicleReady()
        {
            input = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleInput>();
            engine = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
            gearBox = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IGearbox>();
        }

        protected override void UpdateManager()
        {
            if (!engine.IsWorking()) return;

            // percent weights engine rpm against throttle in the mix; neutral uses minPercent, and
            // gears 1 to 5 are scaled between minPercent and maxPercent.
            percent = gearBox.Gear() == 0 ? minPercent : MathUtils.Scale(gearBox.Gear(), 1f, 5f, minPercent, maxPercent);

            // A clutch pulled to at least maxPercent with throttle below minClutch glides the
            // parameter from rpmParameter toward minClutch over maxPercent seconds, so with the
            // default 0.8 it is halfway after 0.4 s.
            if (input.ClutchPedal() >= maxPercent && input.Throttle() < minClutch)
            {
                t2 += Time.deltaTime;
                valClutch = Mathf.Lerp(rpmParameter, minClutch, t2 / maxPercent);
                SetValue(AudioConstants.Parameters.Rpm, valClutch);
            }
            else
            {
                if (lastValue < input.Throttle())
                {
                    t = 0;
                    // Example: with percent 0.65, rpm scaled to 0.5 and throttle 0.2, the value is
                    // 0.65*0.5 + 0.35*0.2 = 0.395.
                    val = percent * MathUtils.Scale(engine.Rpm(), 0f, 10000f, 0f, 1f) + (1f - percent) * input.Throttle();
                    SetValue(AudioConstants.Parameters.Rpm, val);
                }
                else
                {
                    t = t + Time.deltaTime;
                    // Without a throttle rise, the parameter blends from the last snapped val to
                    // the current mix over delay seconds; Lerp clamps once t exceeds delay.
                    rpmParameter = Mathf.Lerp(val, percent * MathUtils.Scale(engine.Rpm(), 0f, 10000f, 0f, 1f) + (1f - percent) * input.Throttle(), t / delay);
                    SetValue(AudioConstants.Parameters.Rpm, rpmParameter);
                }

                lastValue = input.Throttle();
                // Resetting t2 makes the next clutch glide start from zero time.
                t2 = 0;
            }
        }
        #endregion

    }
}
