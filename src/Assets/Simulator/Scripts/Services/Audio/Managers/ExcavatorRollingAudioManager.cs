/*
 * Plays the track-rolling sounds of a tracked vehicle and feeds its speed to the mixer. The wheel
 * and engine components arrive through the vehicle-ready callback, which must run before the first
 * update. Each frame it starts Chains_On when the tracks begin turning with the engine running,
 * and plays Chains_Off once when either condition ends.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class ExcavatorRollingAudioManager : BaseAudioManager
    {
        [Inject] IVehicleService _vehicleService = null;

        private PlayingAudioId _rollingEvent = null;
        private bool _isRolling = false;
        private int frontAxleLeftWheelIndex;
        private int frontAxleRightWheelIndex;
        private IEngine _engine = null;
        private IWheels _wheels = null;

        protected override void InitManager()
        {
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        protected override void FinalizeManager()
        {
            _rollingEvent = null;
        }

        protected override void UpdateManager()
        {
            var velocity = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour();
            // Uses absolute speed, so reversing counts, and maps the 0–150 km/h range onto the 0–1
            // parameter range.
            var velocityValue = MathUtils.Scale(Mathf.Abs(velocity), 0, 150, 0f, 1f);

            SetValue(AudioConstants.Parameters.Velocity, velocityValue);

            if (TracksAreMoving() && _engine.IsWorking())
            {
                // _isRolling limits both branches to state changes, so each start or stop plays
                // its event once.
                if (_isRolling) return;
                _rollingEvent = PlayEvent(AudioConstants.Event.Chains_On, _vehicleService.MainVehicle.Model3D);
                _isRolling = true;
            }
            else
            {
                if (!_isRolling) return;
                StopEvent(ref _rollingEvent, true);
                PlayEvent(AudioConstants.Event.Chains_Off, _vehicleService.MainVehicle.Model3D);
                _isRolling = false;
            }
        }

        private bool TracksAreMoving()
        {
            var leftTrackSpeed = _wheels.WheelStates()[frontAxleLeftWheelIndex].angularVelocity;
            var rightTrackSpeed = _wheels.WheelStates()[frontAxleRightWheelIndex].angularVelocity;

            // Either track turning faster than 0.1 in either direction counts as moving.
            return Mathf.Abs(leftTrackSpeed) > 0.1f || Mathf.Abs(rightTrackSpeed) > 0.1f;
        }

        private void OnVehicleReady()
        {
            _engine = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.IEngine>();
            _wheels = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IWheels>();
            // Axle 0 at the default and right positions stands for the left and right tracks.
            frontAxleLeftWheelIndex = _wheels.GetWheelIndex(0, VehiclePhysics.VehicleBase.WheelPos.Default);
            frontAxleRightWheelIndex = _wheels.GetWheelIndex(0, VehiclePhysics.VehicleBase.WheelPos.Right);
        }
    }
}
