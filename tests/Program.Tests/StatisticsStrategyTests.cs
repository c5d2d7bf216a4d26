using TellaDor.Services;
using TellaDor.Services.Statistics;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class StatisticsStrategyTests
    {
        // The scene's data bus, where the vehicle publishes its values and the statistics listen.
        internal static LiveDataBusService DataBus()
        {
            var bus = new GameObject("LiveDataBusService").AddComponent<LiveDataBusService>();
            var container = new DiContainer();
            container.Bind<ServiceHelper>().AsSingle();
            container.Inject(bus);
            bus.InitializeInScene(null);
            return bus;
        }

        private static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += Player.FrameTime) Player.Frame();
        }

        // Job (end-of-exercise statistics, the strategies StatisticsService builds per StatisticId): a counter counts
        // each change of its bus value (a repeated value is no change); an active timer adds up the time its value is
        // on, closing a period still open at the exercise's end; each gives its XML node for the results.
        [Fact]
        public void StatisticsCountChangesAndTimeOnFromTheDataBus()
        {
            var bus = DataBus();
            var blinks = new StatistCounter("BLINKERS", DataBusKey.LeftBlinkerLights);
            var braking = new StatistActiveTimer("BRAKING_TIME", DataBusKey.BrakePedal);
            blinks.SubscribeBus(bus);
            braking.SubscribeBus(bus);

            bus.Write(DataBusKey.LeftBlinkerLights, true);
            bus.Write(DataBusKey.LeftBlinkerLights, true);
            bus.Write(DataBusKey.LeftBlinkerLights, false);
            Assert.Equal(2, blinks.GetResponse());

            bus.Write(DataBusKey.BrakePedal, 0.8f);
            Run(1f);
            bus.Write(DataBusKey.BrakePedal, 0.5f);
            Run(0.5f);
            bus.Write(DataBusKey.BrakePedal, 0f);
            Run(2f);
            bus.Write(DataBusKey.BrakePedal, 1f);
            Run(0.5f);
            braking.OnFinalValue();

            Assert.Equal(2f, (float)braking.GetResponse(), 1); // frame times add a few milliseconds
            Assert.Equal("<BLINKERS>2</BLINKERS>", blinks.BuildXmlNode());
        }

        // The gear-shift statistic counts shifts into a gear, not into neutral (0).
        [Fact]
        public void GearShiftsDoNotCountNeutral()
        {
            var bus = DataBus();
            var shifts = new StatistCounter(StatisticId.GearNumberOfChanges.Header, DataBusKey.Gear);
            shifts.SubscribeBus(bus);

            foreach (int gear in new[] { 1, 0, 2, 3 }) bus.Write(DataBusKey.Gear, gear);

            Assert.Equal(3, shifts.GetResponse());
        }
    }
}
