/*
 * Shows or hides the prop passengers on the main vehicle according to how full its cargo is. Init
 * finds the vehicle's PassengersDescriptor and ICargo, builds a PropPassengersCreator under the
 * transform parent's Root, and applies the current fill level at once. After that, every cargo
 * load change and every completed vehicle spawn re-applies the fill level through
 * UpdatePassengers. Finish unsubscribes both handlers and disposes the creator.
 */
using System.Collections;
using System.Collections.Generic;
using TellaDor.Services.Passengers.Managers;
using UnityEngine;
using UnityEngine.Assertions;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Passengers
{
    public class BusPropPassengersManager : MonoBehaviour, IBusPropPassengersManager, IPassengersServiceManager, IEnumerable<PassengerDescriptor>
    {
        private IPassengerFactoryService factory;
        private IVehicleService vehicleService;
        private IBusTransformParent transformParent;
        private ICargo cargo;
        private PropPassengersCreator propPassengersCreator;

        [Inject]
        private void Inject(IPassengerFactoryService factory, IBusTransformParent transformParent, IVehicleService vehicleService)
        {
            this.factory = factory;
            this.vehicleService = vehicleService;
            this.transformParent = transformParent;
        }

        public void Init()
        {
            var passengersDescriptor = vehicleService.MainVehicle.GetComponentInVehicle<PassengersDescriptor>();
            Assert.IsNotNull(passengersDescriptor, "Passengers Descriptor is mandatory");
            cargo = vehicleService.MainVehicle.GetComponentInVehicle<ICargo>();
            cargo.OnLoadChanged += HandleLoadChanged;
            vehicleService.OnCompletedSpawn += HandleCompletedSpawn;
            // Root must already exist here, and BusTransformParent sets it only in its own Init,
            // so the transform parent has to be initialised before this manager.
            propPassengersCreator = PropPassengersCreator.Create(passengersDescriptor.propPassengers, factory, transformParent.Root);
            UpdatePassengers();
        }
 
        private void HandleLoadChanged() => UpdatePassengers();
        private void HandleCompletedSpawn() => UpdatePassengers();
        
        private void UpdatePassengers()
        {
            var filllevel = cargo.FillLevel();
            propPassengersCreator.Enable(filllevel);
        }
 

        public void Finish()
        {
            cargo.OnLoadChanged -= HandleLoadChanged;
            vehicleService.OnCompletedSpawn -= HandleCompletedSpawn;
            propPassengersCreator.Dispose();
        }

        /// <summary>
        /// Delegates to the creator, so enumeration only works after Init has created it.
        /// </summary>
        public IEnumerator<PassengerDescriptor> GetEnumerator() => propPassengersCreator.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
