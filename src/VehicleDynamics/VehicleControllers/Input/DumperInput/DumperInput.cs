/*
 * Each Update passes the dump axis to the dumper component, then runs a small per-frame state
 * machine for the automatic gearbox. When the driver presses forward or reverse while the gearbox
 * is in N and the vehicle is slow, the code sets the mode with the gearbox blocked. On later
 * frames it holds the brake until the gearbox reports the requested gear or neutral is pressed.
 * Init must run before Update, because `_gearbox` is fetched there. `isChangingAutomaticMode`
 * carries the sequence across frames.
 */
using System;
using TellaDor.Services;
using VehiclePhysics;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class DumperInput : VehicleComponentInput<IDumper>
    {

        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int dumpId = 254;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int ReverseId = 56;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int NeutralId = 57;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int ForwardId = 62;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int brakeId = 0;

        IGearbox _gearbox;
        /// <summary>
        /// Set on the frame the mode change is issued. It is cleared only when the gearbox shows D
        /// for a forward request or R for a reverse request, or when neutral is pressed. While it
        /// is set, the brake keeps being applied on every slow frame.
        /// </summary>
        bool isChangingAutomaticMode;


        public void SetBrakeToMaximun()
        {
            SetValue(InputData.Brake, Utils.Float2ODBII(1f, 10000f));
        }


        public override void Init(Vehicle v, IInputService inputService)
        {
            _gearbox = v.GetInteriorComponent<IGearbox>();
            base.Init(v, inputService);
        }

        private void SetBrakeOnAutomaticGearMode()
        {
            var wantShiftToReverse = IsButton(ReverseId);
            var wantShiftToNeutral = IsButton(NeutralId);
            var wantShiftToForward = IsButton(ForwardId);
            var currentGearModeState = _gearbox.GetAutomaticMode();

            // Only a forward or reverse request made from N starts a sequence. The same request in
            // D or R does nothing unless a sequence is already running.
            bool isWantingToShiftAndInNeutral = (wantShiftToForward || wantShiftToReverse) && currentGearModeState == Gearbox.AutomaticGear.N;
            var shouldChangeAutomaticMode = isWantingToShiftAndInNeutral || isChangingAutomaticMode;

            if (shouldChangeAutomaticMode)
            {
                // Abs lets reversing count too. 4.16 m/s is about 15 km/h. Above that speed
                // nothing happens this frame and the flag keeps its value.
                var isBelow15Kmh = UnityEngine.Mathf.Abs(vehicle.VehicleRigidbody.SpeedInMeterPerSecond()) <= 4.16f;
                if (isBelow15Kmh)
                {
                    if (!isChangingAutomaticMode)
                    {
                        // First frame only: the mode is changed and the flag is set. Braking
                        // starts on the next slow frame.
                        SetAutomaticMode(3);
                        isChangingAutomaticMode = true;
                    }
                    else
                    {
                        // Unblocks the gearbox that SetAutomaticMode left blocked.
                        _gearbox.SetBlocked(false);
                        SetValue(InputData.Brake, BrakeValueWithAdditionalTorque());
                        var isInPerfectStateToLeave =
                        ((wantShiftToForward && currentGearModeState == Gearbox.AutomaticGear.D) ||
                        (wantShiftToReverse && currentGearModeState == Gearbox.AutomaticGear.R))
                        ;
                        var needsToLeave = (isInPerfectStateToLeave || wantShiftToNeutral);
                        if (needsToLeave)
                            isChangingAutomaticMode = false;
                    }
                }
            }
        }


        private void SetAutomaticMode(int mode)
        {
            _gearbox.SetBlocked(false);
            _gearbox.SetAutomaticMode(mode);
            _gearbox.SetBlocked(true);
        }
        private int BrakeValueWithAdditionalTorque()
        {
            // Shifts the brake axis by one and clamps it, so the second argument runs from 0 to
            // 10000. For example, -1 gives 0, 0 gives 1, and 0.5 clamps to 1.
            var additional = UnityEngine.Mathf.Clamp(inputService.GetAxis(brakeId) + 1, 0, 1);
            return Utils.Float2ODBII(1f, additional * 10000f);
        }

        public override void Update()
        {

            // The dump input is sent before the gearbox logic runs.
            var value = inputService.GetAxis(dumpId);
            component.SetDumpInput(value);
            SetBrakeOnAutomaticGearMode();
        }
    }
}
