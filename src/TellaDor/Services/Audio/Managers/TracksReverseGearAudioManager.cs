/*
 * Plays Reverse_On once when the tracked vehicle enters reverse, and Reverse_Off once when it
 * leaves reverse or when the engine stops while reversing. OnVehicleReady picks how reverse is
 * detected: through the gearbox's automatic mode when a gearbox exists, otherwise when both tracks
 * run backwards. _isReversing is the edge flag that keeps each event from repeating every frame.
 * UpdateManager dereferences the engine and the delegate, so it relies on OnVehicleReady having
 * run first.
 */
using System;
using UnityEngine;
using Zenject;
using VehicleDynamics;

namespace TellaDor.Services.Audio.Managers
{
    public class TracksReverseGearAudioManager : BaseAudioManager
    {
        [Inject]
        private IVehicleService _vehicleService;

        IEngine _engine;
        bool _isReversing = false;
        ITracks _trackController;
        IGearbox gearbox;

        /// <summary>
        /// Assigned once in OnVehicleReady to one of the two detection methods below.
        /// </summary>
        private Func<bool> areTracksInReverseMode;

        protected override void InitManager()
        {
            _vehicleService.SubscribeVehicleReady(() => OnVehicleReady());
        }

        protected override void UpdateManager()
        {
           

            if (_engine.IsWorking())
            {
                if (areTracksInReverseMode())
                {
                    if (!_isReversing)
                    {
                        PlayEvent(AudioConstants.Event.Reverse_On, _vehicleService.MainVehicle.Model3D.gameObject);
                        _isReversing = true;
                    }
                }
                else
                {
                    if (_isReversing)
                        PlayEvent(AudioConstants.Event.Reverse_Off, _vehicleService.MainVehicle.Model3D);
                    _isReversing = false;
                }
            }
            else
            {
                // A stopped engine counts as leaving reverse, so Reverse_Off plays if reverse was
                // active.
                if(_isReversing)
                    PlayEvent(AudioConstants.Event.Reverse_Off, _vehicleService.MainVehicle.Model3D);
                _isReversing = false;
            }
        }

        void OnVehicleReady()
        {
            _trackController = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ITracks>();
            gearbox = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IGearbox>();
            _engine = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
            // Whether a gearbox component exists decides the detection method for the rest of the
            // session.
            if(gearbox != null)
            {
                areTracksInReverseMode = AreTracksInReverseModeWithGearBox;
            }
            else
            {
                areTracksInReverseMode = AreTracksInReverseModeWithTracks;
            }
        }

        private bool AreTracksInReverseModeWithGearBox()
        {
            return gearbox.GetAutomaticMode() == VehiclePhysics.Gearbox.AutomaticGear.R;
        }

        private bool AreTracksInReverseModeWithTracks()
        {
            // Both tracks must be strictly negative; a pivot turn with the left track at -0.3 and
            // the right at 0.4 does not count as reverse.
            return _trackController.LeftTrack < 0 && _trackController.RightTrack < 0;
        }
    }
}
