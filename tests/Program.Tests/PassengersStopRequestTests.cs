using TellaDor.Services;
using TellaDor.Services.Passengers;
using UnityEngine;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class PassengersStopRequestTests
    {
        // Job (stop requests at bus stops, BusStopPassengersManager): a request made while no bus stop is chosen
        // yet is kept for each kind of passenger until it is cleared, and counts as a pending request.
        [Fact]
        public void StopRequestBeforeAStopIsChosenIsKeptPerPassengerKind()
        {
            var manager = new GameObject("BusStopPassengersManager").AddComponent<BusStopPassengersManager>();
            var container = new DiContainer();
            container.BindInstance(Fake.Of<IPassengerFactoryService>());
            container.Inject(manager);
            manager.Init(new BusStopPassengersDescriptor[0]);
            Assert.False(manager.AnyRequest());

            manager.RequestStop(PassengerType.Handicapped);
            Assert.True(manager.IsStopRequested(PassengerType.Handicapped));
            Assert.False(manager.IsStopRequested(PassengerType.Common));
            Assert.True(manager.AnyRequest());

            manager.ClearRequest(PassengerType.Handicapped);
            Assert.False(manager.AnyRequest());
            Object.Destroy(manager.gameObject);
        }

        // A stop with no waiting place for a kind of passenger takes the request for that kind and shows nobody.
        [Fact]
        public void StopRequestAtAChosenStopWithNoPlaceOfThatKindIsKept()
        {
            var manager = new GameObject("BusStopPassengersManager").AddComponent<BusStopPassengersManager>();
            var container = new DiContainer();
            container.BindInstance(Fake.Of<IPassengerFactoryService>());
            container.Inject(manager);
            var stop = new GameObject("BusStop").AddComponent<BusStopPassengersDescriptor>();
            stop.Reset();
            manager.Init(new[] { stop });
            manager.SelectBusStop(stop);

            manager.RequestStop(PassengerType.Handicapped);

            Assert.True(manager.IsStopRequested(PassengerType.Handicapped));
            Assert.Empty(manager.SelectedStop);
            Object.Destroy(manager.gameObject);
            Object.Destroy(stop.gameObject);
        }
    }
}
