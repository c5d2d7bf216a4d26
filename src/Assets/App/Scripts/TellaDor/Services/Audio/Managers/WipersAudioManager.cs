/*
 * Plays the wiper sound on the main vehicle's model while one of three joystick buttons is held
 * and the ignition key value allows it. Every press or release of those buttons re-reads which
 * button is down. The first held button in the order 0, 9, 10 chooses a velocity switch and a
 * speed. A coroutine then replays the wiper event at a period that shrinks as the speed grows.
 * Ignition changes arrive through the data bus and are stored in `_keyState`, which gates all
 * input handling. A vehicle respawn stops the audio and moves this object back under the vehicle
 * model.
 */
using TellaDor.Constants;
using System.Collections;
using UnityEngine;
using VehicleDynamics;
using Zenject;
namespace TellaDor.Services.Audio.Managers
{
    public class WipersAudioManager : BaseAudioManager
    {

        [Inject]
        private IVehicleService vehicleService;
        [Inject]
        private IInputService inputService;
        [Inject]
        private IDataBusService _databus;
        /// <summary>
        /// Base period in seconds of one wiper cycle at speed 1; the replay interval is this
        /// divided by the selected speed.
        /// </summary>
        public float duration = 4.05f;
        
        private PlayingAudioId wiperSound = null;
        /// <summary>
        /// Last ignition key value from the data bus. It starts at -1, so button input only stops
        /// audio until the first ignition value arrives.
        /// </summary>
        private int _keyState = -1;
        protected override void InitManager()
        {
            // Press and release events for the same three buttons go to one handler, because it
            // reads the current button state rather than the event itself.
            if (ObjectUtil.IsNotNull(inputService))
            {
                inputService.SubscribeButtonReleased(OnWiperInputChanged, RawButton.JoystickButton0);
                inputService.SubscribeButtonReleased(OnWiperInputChanged, RawButton.JoystickButton9);
                inputService.SubscribeButtonReleased(OnWiperInputChanged, RawButton.JoystickButton10);
                inputService.SubscribeButtonPressed(OnWiperInputChanged, RawButton.JoystickButton0);
                inputService.SubscribeButtonPressed(OnWiperInputChanged, RawButton.JoystickButton9);
                inputService.SubscribeButtonPressed(OnWiperInputChanged, RawButton.JoystickButton10);
            }
            _databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IsWorking);
            vehicleService.OnStartSpawn += OnStopAudio;
        }
        private void OnStopAudio()
        {
            StopSound();
            StopAllCoroutines();
            // Reparents this object under the vehicle model and resets its local position and
            // rotation, so the sound sits at the model's origin.
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(vehicleService.MainVehicle.Model3D.transform, transform);
        }
        private void OnWiperInputChanged(InputEventData inputEventData)
        {
            CheckInputAndChangeWiperStatus();
        }

        private void CheckInputAndChangeWiperStatus()
        {
            // A key state of -1 or below means the ignition is off, so any input ends in
            // `OnStopAudio` instead of starting the sound.
            if (_keyState >= 0)
            {
                float speed = 0;
                // The else-if chain gives button 0 priority over 9, and 9 priority over 10, when
                // several are held at once.
                if (inputService.GetButton(RawButton.JoystickButton0))
                {
                    SetSwitch(AudioConstants.Switch.Wiper_Washer_Velocity_1, vehicleService.MainVehicle.Model3D);
                    speed = 1.0f;
                }
                else if (inputService.GetButton(RawButton.JoystickButton9))
                {
                    SetSwitch(AudioConstants.Switch.Wiper_Washer_Velocity_2, vehicleService.MainVehicle.Model3D);
                    speed = 1.5f;
                }
                else if (inputService.GetButton(RawButton.JoystickButton10))
                {
                    SetSwitch(AudioConstants.Switch.Wiper_Washer_Velocity_3, vehicleService.MainVehicle.Model3D);
                    speed = 2.0f;
                }

                if (speed != 0)
                {
                    // Stopping any running loop first keeps a single replay loop alive when the
                    // speed changes.
                    StopAllCoroutines();
                    StartCoroutine(Co_PlayEvent(speed));
                }
                else
                {
                    // When no button is held, the loop and the current sound stop, and the handle
                    // is cleared.
                    if (ObjectUtil.IsNotNull(wiperSound))
                    {
                        StopAllCoroutines();
                        StopEvent(wiperSound);
                        wiperSound = null;
                    }
                }
            }
            else
            {
                OnStopAudio();
            }
        }

        private IEnumerator Co_PlayEvent(float speed)
        {
            StopSound();
            wiperSound = PlayEvent(AudioConstants.Event.Wiper_Washer_On, vehicleService.MainVehicle.Model3D);
            while (speed != 0)
            {
                // For example, 4.05 / 1.5 waits 2.7 seconds, and 4.05 / 2.0 waits 2.025 seconds,
                // between replays. The loop runs until something calls `StopAllCoroutines`.
                yield return new WaitForSeconds(duration / speed);
                StopSound();
                wiperSound = PlayEvent(AudioConstants.Event.Wiper_Washer_On, vehicleService.MainVehicle.Model3D);
            }
            StopSound();
        }

        private void IsWorking(DataBusObject obj)
        {
            _keyState = (int)obj.Value;
            // Any value other than -1 re-evaluates the buttons, so a button already held when the
            // key turns starts the wipers at once.
            if ((int)obj.Value == -1)
            {
                StopSound();
                StopAllCoroutines();
            }
            else { CheckInputAndChangeWiperStatus(); }
        }

        private void StopSound()
        {
            StopEvent(ref wiperSound);
        }
        protected override void FinalizeManager()
        {
            // `_keyState` is set before stopping, and each subscription made in `InitManager` is
            // removed here.
            _keyState = 0;
            StopAllCoroutines();
            StopSound();
            inputService.UnsubscribeButtonReleased(OnWiperInputChanged, RawButton.JoystickButton0);
            inputService.UnsubscribeButtonReleased(OnWiperInputChanged, RawButton.JoystickButton9);
            inputService.UnsubscribeButtonReleased(OnWiperInputChanged, RawButton.JoystickButton10);
            inputService.UnsubscribeButtonPressed(OnWiperInputChanged, RawButton.JoystickButton0);
            inputService.UnsubscribeButtonPressed(OnWiperInputChanged, RawButton.JoystickButton9);
            inputService.UnsubscribeButtonPressed(OnWiperInputChanged, RawButton.JoystickButton10);
            _databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IsWorking);
            if (ObjectUtil.IsNotNull(vehicleService))
                vehicleService.OnStartSpawn -= OnStopAudio;
            base.FinalizeManager();
        }
    }
}
