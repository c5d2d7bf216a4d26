/*
 * Turns the passenger camera on while any door of the main vehicle is open, and off once every
 * door is closed. Init has to run after the main vehicle exists, because it fetches the door
 * collection from that vehicle's interior and subscribes to door toggles. Finish removes the
 * subscription, so the two calls come in pairs.
 */
using VehicleDynamics;
using UnityEngine;
using Zenject;
using TellaDor.Services.Infraction;

namespace TellaDor.Services.Passengers
{
    public class PassengerCameraManager : MonoBehaviour, Managers.IPassengersServiceManager
    {
        private IVehicleService vehicleService;
        private IAWSCameraService cameraService;
        [SerializeField]
        private InfractionId[] infractionReset;

        private IDoorCollection mainDoorCollection;

        [Inject]
        public void Inject(IVehicleService vehicle, IAWSCameraService camera) {
            vehicleService = vehicle;
            cameraService = camera;
        }

        public void Init() {
            mainDoorCollection = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IDoorCollection>();
            mainDoorCollection.OnDoorToggled += OnChangeDoorStatus;
        }

        void OnChangeDoorStatus(int index, Door door) {
            cameraService.EnablePassengerCamera(mainDoorCollection.IsAnyOpen());
        }

        public void Finish() {
            mainDoorCollection.OnDoorToggled -= OnChangeDoorStatus;
        }
    }

}
