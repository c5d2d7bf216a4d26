/*
 * Plays a gear-engage sound whenever the gearbox reports a new gear while the engine is running.
 * Engine and gearbox are resolved in the vehicle-ready callback.
 */
using TellaDor.Configuration;
using UnityEngine;
using UnityEngine.Animations;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class GearAudioManager : BaseAudioManager
    {
        [Inject] private IVehicleService vehicleService = null;
        [Inject] private IConfiguration config = null;

        private IVehicle vehicle;
        private VehicleDynamics.IEngine engine;
        private IGearbox gearbox;

        private int gear = 0;

        protected override void InitManager()
        {
            vehicleService.SubscribeVehicleReady(onServiceReady);
            initialized = true;
            base.InitManager();
        }

        private void onServiceReady()
        {
            vehicle = vehicleService.MainVehicle.Dynamics;
            engine = vehicle.GetInteriorComponent<VehicleDynamics.IEngine>();
            gearbox = vehicle.GetInteriorComponent<IGearbox>();
        }

        protected override void UpdateManager()
        {
            // Gear changes made with the engine off are not recorded, so the first running frame
            // with a gear other than the last stored one, initially 0, plays the sound.
            if (!engine.IsWorking() || gearbox.Gear() == gear) return;
            gear = gearbox.Gear();
            PlayEvent(AudioConstants.Event.Marcha_In, vehicleService.MainVehicle.Model3D);
        }
    }
}
