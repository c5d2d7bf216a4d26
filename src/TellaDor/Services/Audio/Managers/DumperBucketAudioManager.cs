/*
 * Plays earth-drop sounds when the dumper's sand container changes its cargo ratio, and arm push
 * or pull sounds while the engine works and the dumper control input is nonzero. Components are
 * fetched and the ratio event is subscribed once the vehicle is ready, and FinalizeManager
 * unsubscribes. _lastVariationTime links the event handler and the update loop, so the earth sound
 * is closed after a short pause in cargo changes.
 */
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics.Specialized;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    class DumperBucketAudioManager : BaseAudioManager
    {
        [Inject]
        private IVehicleService _vehicleService;
        /// <summary>
        /// Seconds without a cargo change before UpdateManager plays Drop_Earth_Off.
        /// </summary>
        private float _inactivityOffset=0.1f;
        private DumperControl _controller;
        
        private IEngine _engine;
        private SandContainer _sandContainer;
        private float _lastVariationTime;
        private PlayingAudioId _currentBucketEvent;
        private bool _bucketIsPlaying;

        protected override void InitManager()
        {
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }
        private void OnVehicleReady()
        {
            _controller = _vehicleService.MainVehicle.GetComponentInVehicle<DumperControl>();
            _engine = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
            _sandContainer = _vehicleService.MainVehicle.GetComponentInVehicle<SandContainer>();
            _sandContainer.OnRatioVariation += OnRatioVariation;
        }

        private void OnRatioVariation(float previouscargo, float newcargo, CargoType cargotype)
        {
            // A falling cargo ratio plays Drop_Earth_On and a rising one plays Drop_Earth_Off;
            // each change also restarts the inactivity timer.
            PlayEvent(previouscargo > newcargo ? AudioConstants.Event.Drop_Earth_On : AudioConstants.Event.Drop_Earth_Off, _vehicleService.MainVehicle.Model3D);
            _lastVariationTime = Time.timeSinceLevelLoad;
        }

        protected override void FinalizeManager()
        {
            _sandContainer.OnRatioVariation -= OnRatioVariation;
        }

        protected override void UpdateManager()
        {
            var model3D = _vehicleService.MainVehicle.Model3D;
            // Example: a change at 10.00 s makes this true at 10.10 s. Setting the time to
            // float.MaxValue makes the difference negative, so the off event fires once until the
            // next change.
            if (Time.timeSinceLevelLoad - _lastVariationTime >= _inactivityOffset)
            {
                PlayEvent(AudioConstants.Event.Drop_Earth_Off, model3D);
                _lastVariationTime = float.MaxValue;
            }

            if (_engine.IsWorking())
            {
                if (_controller.input != 0)
                {
                    if (!_bucketIsPlaying)
                    {
                        // The direction is chosen only when motion starts; a sign flip that skips
                        // zero keeps the old sound because the flag stays true.
                        if (ObjectUtil.IsNotNull(_currentBucketEvent)) StopEvent(_currentBucketEvent);
                        _currentBucketEvent = PlayEvent(_controller.input > 0 ? AudioConstants.Event.Arm_Pull_On : AudioConstants.Event.Arm_Push_On, model3D);
                        _bucketIsPlaying = true;
                    }
                }
                else
                {
                    if (ObjectUtil.IsNotNull(_currentBucketEvent)) StopEvent(_currentBucketEvent);
                    _bucketIsPlaying = false;
                }
            }
            else
            {
                // When the engine stops during arm motion, the loop sound is stopped and
                // SholveArm_Stop plays once.
                if (_bucketIsPlaying)
                {
                    if (ObjectUtil.IsNotNull(_currentBucketEvent)) StopEvent(_currentBucketEvent);
                    PlayEvent(AudioConstants.Event.SholveArm_Stop, model3D);
                    _bucketIsPlaying = false;
                }
            }
        }
    }
}
