/*
 * Plays a hydraulic sound on the vehicle model while the engine runs and the wheel loader's
 * steering position keeps changing. Movement is found by comparing the steering position with the
 * value stored on the previous check. The sound stops only after no change for at least
 * _inactivityOffset seconds, so single updates without change do not cut it off. If the engine
 * stops while the sound plays, the loop is stopped and a one-shot stop sound plays instead.
 * Nothing runs until the vehicle-ready callback has found a WheelLoaderControl.
 */
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics.Specialized;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class WheelLoaderHydraulicRotationAudioManager : BaseAudioManager
    {
        [Inject] IVehicleService _vehicleService;

        private WheelLoaderControl _controller;
        private IEngine _engine;
        private IVehicleInput _input;

        /// <summary>
        /// Quiet time before the sound stops. If the last change was at 10.00 s, the stop happens
        /// on the first update at or after 10.10 s.
        /// </summary>
        private float _inactivityOffset = 0.1f;
        private PlayingAudioId _currentEvent = null;
        private bool _steerIsPlaying;
        private float _lastSteerPosition;
        private float _lastplayTime;

        protected override void InitManager()
        {
            _vehicleService.SubscribeVehicleReady(OnServiceReady);
        }

        private void OnServiceReady()
        {
            _controller = _vehicleService.MainVehicle.GetComponentInVehicle<WheelLoaderControl>();
            _engine = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
            _input = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleInput>();
                      
        }
        protected override void UpdateManager()
        {
            // _controller is null before the ready callback and on vehicles without a
            // WheelLoaderControl. In both cases the update does nothing, which also keeps _engine
            // from being read before it is set.
            if (ObjectUtil.IsNull(_controller)) return;

            if (_engine.IsWorking())
            {

                if (SteerIsMoving())
                {
                    if (!_steerIsPlaying)
                    {
                        _currentEvent = PlayEvent(AudioConstants.Event.Sholve_On_Push, _vehicleService.MainVehicle.Model3D);
                        _steerIsPlaying = true;
                    }
                    // This is refreshed on every update that shows movement, so the quiet time
                    // counts from the last change and not from when the sound began.
                    _lastplayTime = Time.timeSinceLevelLoad;
                }
                else
                {
                    if (_steerIsPlaying)
                    {
                        if (Time.timeSinceLevelLoad - _lastplayTime >= _inactivityOffset)
                        {
                            StopEvent(_currentEvent, true);
                            _steerIsPlaying = false;
                        }
                   } 
                }
            }
            else
            {
                if (_steerIsPlaying)
                {
                    StopEvent(_currentEvent, true);
                    // The handle of this stop sound is not kept, so this manager never stops it.
                    PlayEvent(AudioConstants.Event.SholveArm_Stop, _vehicleService.MainVehicle.Model3D); 
                    _steerIsPlaying = false;
                }
            }
        }

        private bool SteerIsMoving()
        {
            // The comparison is exact, so any change counts as movement, however small. The stored
            // value is replaced so that the next call compares against this one.
            if (_controller.steeringPosition != _lastSteerPosition)
            {
                _lastSteerPosition = _controller.steeringPosition;
                return true;
            }
            else return false;
        }
    }
}
