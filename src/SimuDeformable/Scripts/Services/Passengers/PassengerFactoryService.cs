/*
 * Wraps a PassengerFactory behind a scene service. InitializeInScene builds the factory from the
 * injected creation and bundle services plus the two serialized passenger prefabs, subscribes to
 * its pool-created event and starts setup. Once the pool exists, compositions are created and
 * OnServiceReady is raised. The acquire, release and query methods forward to the factory, so they
 * depend on InitializeInScene having run first. IsServiceReady is set true right after setup
 * starts, possibly before the ready event, and is cleared at exercise end.
 */
using TellaDor.Log;
using TellaDor.Services.Passengers;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Service responsible for the creation of passengers.
    /// </summary>
    public class PassengerFactoryService : MonoService, IPassengerFactoryService
    {
        /// <summary>
        /// FormerlySerializedAs keeps values serialized under the old field name bound to this
        /// field.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("passengerLogic")]
        private Passenger commonLogic;

        [SerializeField]
        private Passenger handicappedLogic;

        [SerializeField]
        public List<string> _passengerNames;

        [SerializeField]
        public GameObject _wheelChair;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public PassengerFactory PassengerFactory {
            get {
                return _passengerFactory;
            }
        }

        [Inject]
        private IGameObjectCreationService _gameObjectCreationService;

        public PassengerFactory _passengerFactory { get; private set; }

        [Inject]
        private IBundleService _bundleService;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            _passengerFactory = new PassengerFactory(_gameObjectCreationService, _bundleService, this, commonLogic.gameObject, handicappedLogic.gameObject);
            // Subscribing before Setup means a pool-created event raised during Setup is still
            // handled.
            _passengerFactory.OnPoolCreated += _passengerFactory_OnPoolCreated;
            _passengerFactory.Setup();
            IsServiceReady = true;
        }

        private void _passengerFactory_OnPoolCreated()
        {
            // Compositions are built only once the pool exists, and listeners are notified after
            // that.
            _passengerFactory.CreateCompositions();

            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        public PassengerDescriptor AcquirePropPassenger(PassengerType type)
        {
            return _passengerFactory.Create(type);
        }

        public void DestroyPassenger(PassengerDescriptor passenger)
        {
            _passengerFactory.Destroy(passenger);
        }

        /// <summary>
        /// Returns the serialized list itself, so callers that change it change this service's
        /// names.
        /// </summary>
        public List<string> GetPassengers()
        {
            return _passengerNames;
        }

        public List<PassengerDescriptor> GetAllPassengers()
        {
            return _passengerFactory.GetAllPassengers();
        }

        public GameObject GetWheelchair()
        {
            return _wheelChair;
        }

        /// <summary>
        /// Returns an IPassenger from the factory's dynamic path; it matches ReleasePassenger by
        /// type, while descriptors match DestroyPassenger.
        /// </summary>
        public IPassenger AcquirePassenger(PassengerType type)
        {
            return _passengerFactory.CreateDynamicPassenger(type);
        }

        public void ReleasePassenger(IPassenger passenger)
        {
            _passengerFactory.ReleasePassenger(passenger);
        }

        public void FinalizeInScene()
        {
        }

        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
        }
    }
}
