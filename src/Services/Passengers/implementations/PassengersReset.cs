/*
 * Asks the passengers service to reset all passengers when the vehicle starts spawning, or when an
 * infraction occurs whose id is listed in the serialized infractionReset array. Init subscribes to
 * both sources and Finish unsubscribes from both, so the two calls have to be paired.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services.Infraction;
using VehicleDynamics;

namespace TellaDor.Services.Passengers
{
    public class PassengersReset : MonoBehaviour, Managers.IPassengersServiceManager
    {
        private IInfractionService infractionService;
        private IVehicleService vehicleService;
        private IPassengersService passengersService;
        [SerializeField]
        private InfractionId[] infractionReset;

        [Inject]
        public void Inject(IInfractionService infractionService, IVehicleService vehicleService, IPassengersService passengerService) {
            this.infractionService = infractionService;
            this.vehicleService = vehicleService;
            this.passengersService = passengerService;
        }

        public void Init() {
            infractionService.SubscribeAnyInfraction(OnInfraction);
            vehicleService.OnStartSpawn += DoReset;
        }
        
        void OnInfraction(InfractionEventData infractionData) {
            // Compares the incoming id by equality against each listed id. An empty array means no
            // infraction triggers a reset.
            if (System.Linq.Enumerable.Any<InfractionId>(infractionReset, id => infractionData.Id == id)) {
				DoReset();
			}
        }

        void DoReset() {
            passengersService.ResetAll();
        }

        public void Finish() {
            infractionService.UnSubscribeAnyInfraction(OnInfraction);
            vehicleService.OnStartSpawn -= DoReset;
        }
    }
}
