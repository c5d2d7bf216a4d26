/*
 * Plays a gear sound when a manual gearbox moves to a nonzero gear while the engine runs and the
 * clutch pedal is below 0.2. Components are fetched in onServiceReady once the vehicle service
 * reports the vehicle ready. UpdateManager compares the current gear against the one stored on the
 * previous frame. FinalizeManager stops the last event started.
 */
using UnityEngine;
using Zenject;
using VehicleDynamics;
using TellaDor.Configuration;

namespace TellaDor.Services.Audio.Managers
{
    public class VehicleWrongGearAudioManager : BaseAudioManager
    {
        [Inject] IVehicleService vehicleService;
        [Inject] IConfiguration config;

        private IVehicle vehicle;
        private IEngine engine;
        private IGearbox gearbox;
        private IVehicleInput input;
        private PlayingAudioId WrongGearAudio = null;
        private int gear;
        private bool ready = false;

        public AudioID WrongGearAudioId = AudioConstants.Event.Gear;

        protected override void InitManager()
        {
            vehicleService.SubscribeVehicleReady(onServiceReady);
            initialized = true;
            base.InitManager();
        }


        private void onServiceReady()
        {
            vehicle = vehicleService.MainVehicle.Dynamics;
            engine = vehicle.GetInteriorComponent<IEngine>();
            gearbox = vehicle.GetInteriorComponent<IGearbox>();
            input = vehicle.GetInteriorComponent<IVehicleInput>();
        }

        protected override void UpdateManager()
        {
            if (engine.IsWorking() && gearbox.IsManual())
            {
                // gear is refreshed on every frame, even with the engine off or an automatic
                // gearbox, so a change made then does not fire later. A change to gear 0 does not
                // play the sound.
                if (gearbox.Gear() != gear && gearbox.Gear() != 0)
                {
                    // A pedal below 0.2 plays the sound and a pedal above 0.2 sets ready; a pedal
                    // at exactly 0.2 does neither.
                    if (input.ClutchPedal() < 0.2f)
                    {
                        WrongGearAudio = PlayEvent(WrongGearAudioId, vehicleService.MainVehicle.Model3D);
                    }

                    if (input.ClutchPedal() > 0.2f)
                    {
                        ready = true;
                    }
                }
            }
            else
            {
                ready = false;
            }

            gear = gearbox.Gear();
        }

        protected override void FinalizeManager()
        {
            StopEvent(ref WrongGearAudio, true);
        }
    }
}
