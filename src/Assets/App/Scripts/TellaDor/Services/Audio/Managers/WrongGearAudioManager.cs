/*
 * Plays gear sounds for a manual gearbox by comparing the gear each frame with the previous
 * frame's gear and checking the clutch pedal. When the vehicle service reports the vehicle ready,
 * the engine, gearbox and input components are cached, and `UpdateManager` relies on them.
 * Engaging a new non-neutral gear with the clutch below 0.2 plays a grinding sound. Engaging it
 * with the clutch above 0.2 arms a flag, and the normal gear sound plays once when the clutch
 * later drops below 0.2.
 */
using TellaDor.Configuration;
using VehicleDynamics;
using Zenject;
namespace TellaDor.Services.Audio.Managers
{
    public class WrongGearAudioManager : BaseAudioManager
    {

        [Inject]
        private IVehicleService vehicleService;
        [Inject]
        private IConfiguration config;

        private PlayingAudioId WrongGearAudio = null;
        private PlayingAudioId GearAudio = null;

        private IVehicle vehicle;
        private IEngine engine;
        private IGearbox gearbox;
        private IVehicleInput input;
        /// <summary>
        /// Gear seen on the previous update, used to detect a change.
        /// </summary>
        private int gear;
        /// <summary>
        /// Armed when a gear is engaged with the clutch pressed, and consumed when the clutch is
        /// released.
        /// </summary>
        private bool ready = false;
        AudioID WrongGearAudioId = AudioConstants.Event.Gear_Grinds;
        AudioID GearAudioId = AudioConstants.Event.Gear;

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
                // A shift into neutral (0) never triggers either sound. A clutch value of exactly
                // 0.2 neither grinds nor arms the flag.
                if (gearbox.Gear() != gear && gearbox.Gear() != 0)
                {
                    if (input.ClutchPedal() < 0.2f)
                    {
                        WrongGearAudio = PlayEvent(WrongGearAudioId, vehicleService.MainVehicle.Model3D);
                    }
                    if (input.ClutchPedal() > 0.2f)
                    {
                        ready = true;
                    }
                }
                // Shifting into 3 with the clutch at 0.8 arms the flag, and nothing plays on that
                // frame. On a later frame the clutch reads 0.1, so the gear sound plays and the
                // flag clears.
                if (ready && input.ClutchPedal() < 0.2f)
                {
                    GearAudio = PlayEvent(GearAudioId, vehicleService.MainVehicle.Model3D);
                    ready = false;
                }
            }
            else
            {
                // With the engine off or an automatic gearbox, any pending gear sound is
                // cancelled.
                ready = false;
            }
            // Recorded on every update, including the inactive branch, so the first active frame
            // does not see a stale gear.
            gear = gearbox.Gear();
        }

        protected override void FinalizeManager()
        {
            StopEvent(ref WrongGearAudio);
            StopEvent(ref GearAudio);
        }
    }
}
