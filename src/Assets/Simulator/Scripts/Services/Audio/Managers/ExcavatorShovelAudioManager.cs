/*
 * Plays hydraulic arm and shovel sounds for an excavator from the control inputs of its
 * ExcavatorControl, found when the vehicle becomes ready. Each frame, while ignition is not Off
 * and not blocked, the arm sound follows the boom and stick inputs. The shovel sound follows the
 * bucket and swing inputs. Each starts once when its inputs leave zero and stops when they return
 * to zero. When ignition goes off or is blocked, any playing movement sound is stopped and a
 * single stop sound is played. A vehicle without ExcavatorControl leaves _controller null, and
 * UpdateManager then does nothing.
 */
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics.Specialized;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class ExcavatorShovelAudioManager : BaseAudioManager
    {
        [Inject] IVehicleService _vehicleService = null;

        private ExcavatorControl _controller = null;
        private IIgnitionController _ignitionController = null;
        private SandContainer _sandContainer = null;

        private float _inactivityOffset = 0.2f;
        private float _lastVariationTime;
        private PlayingAudioId _currentArmEvent = null;
        /// <summary>
        /// Latches the arm sound so it is started only on the frame movement begins, not on every
        /// frame.
        /// </summary>
        private bool _armIsPlaying = false;
        private PlayingAudioId _currentShovelEvent = null;
        private bool _shovelIsPlaying = false;
        private bool _earthShovelPlaying = false;

        private GameObject _model3D = null;

        protected override void InitManager()
        {
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            _controller = _vehicleService.MainVehicle.GetComponentInVehicle<ExcavatorControl>();
            _ignitionController = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IIgnitionController>();

            // _model3D stays null when there is no excavator control. UpdateManager's null check
            // on _controller keeps it from being used.
            if (ObjectUtil.IsNull(_controller)) return;
            _model3D = _vehicleService.MainVehicle.Model3D;
        }

        protected override void UpdateManager()
        {
            if (ObjectUtil.IsNull(_controller)) return;
            if (_ignitionController.Status != IgnitionState.Off && !_ignitionController.IsBlocked)
            {
                if (_controller.boomInput != 0 || _controller.stickInput != 0)
                {
                    if (!_armIsPlaying)
                    {
                        StopEvent(ref _currentArmEvent, true);
                        // Only the boom sign picks the direction. For example, stick-only movement
                        // (boomInput 0) plays Arm_Push_On. The choice is fixed until the inputs
                        // return to zero, even if the direction reverses meanwhile.
                        _currentArmEvent = PlayEvent(_controller.boomInput > 0 ? AudioConstants.Event.Arm_Pull_On : AudioConstants.Event.Arm_Push_On, _model3D);
                        _armIsPlaying = true;
                    }
                }
                else
                {
                    StopEvent(ref _currentArmEvent, true);
                    _armIsPlaying = false;
                }

                if (_controller.bucketInput != 0 || _controller.swingInput != 0)
                {
                    if (!_shovelIsPlaying)
                    {
                        if (ObjectUtil.IsNotNull(_currentShovelEvent)) StopEvent(_currentShovelEvent, true);

                        // The bucket sign alone picks the sound in the same way. Swing-only
                        // movement plays Sholve_On_Push.
                        _currentShovelEvent = PlayEvent(_controller.bucketInput > 0 ? AudioConstants.Event.Sholve_On_Pull : AudioConstants.Event.Sholve_On_Push, _model3D);
                        _shovelIsPlaying = true;
                    }
                }
                else
                {
                    if (ObjectUtil.IsNotNull(_currentShovelEvent)) StopEvent(_currentShovelEvent,true);
                    _shovelIsPlaying = false;
                }
            }
            else
            {
                // The stop sound plays once, on the first frame after ignition drops while
                // something was playing. The flags are then cleared, so it does not repeat.
                if (_armIsPlaying || _shovelIsPlaying)
                {
                    StopEvent(ref _currentArmEvent, true);
                    if (ObjectUtil.IsNotNull(_currentShovelEvent)) StopEvent(_currentShovelEvent, true);
                    PlayEvent(AudioConstants.Event.SholveArm_Stop, _model3D);
                    _armIsPlaying = false;
                    _shovelIsPlaying = false;
                }
            }
        }
    }
}
