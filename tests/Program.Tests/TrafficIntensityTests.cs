using System.Linq;
using TellaDor.Services;
using TellaDor.Signals;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class TrafficIntensityTests
    {
        // Job (traffic in the exercise): a scenario with traffic has as many of the spawner's two cars (made by the traffic
        // factory: the scenery's traffic setting, all Golfs) placed on lane 0 and driving as its TRAFFIC_INTENSITY gives; the
        // first drives along the lane, through its connector, to the end of lane 1, where with no way on it is parked and
        // placed again; the instructor's intensity 0 clears the traffic and 1 brings both cars back.
        [Theory]
        [InlineData("1.00", 2)]
        [InlineData("0.50", 1)]
        public void TrafficAtTheExerciseIntensityDrivesTheLanesUntilTheInstructorClearsIt(string intensity, int cars)
        {
            DiContainer scene = ExerciseRunTests.StartExercise(menu: project =>
                project.Resolve<IContextService>().OriginalExerciseParameteres["TRAFFIC_INTENSITY"] = intensity);
            var traffic = (TrafficService)scene.Resolve<ITrafficService>();
            SMKTrafficSpawner spawner = traffic.TrafficSpawner;
            TSTrafficAI[] Placed() => spawner.TrafficCars.Where(c => c.transform.position != spawner.unusedCarsPosition).ToArray();
            Assert.Equal(cars, spawner.Amount);
            Assert.Equal(2, spawner.TrafficCars.Length);
            // the first car holds lane 0's points (2 m apart) for one and a half times its own length and 3 m
            TSTrafficAI car = spawner.TrafficCars[0];
            Assert.True(car.GetComponent<TSNavigation>().reservedPoints.Count * 2f >= 1.5f * (car.carDepth + 3f));
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform);
            Player.Run(2);
            Assert.Equal(cars, Placed().Length);
            Assert.All(Placed(), c => Assert.True(c.aiEnabled && c.gameObject.activeSelf && c.CarSpeed > 0 && c.transform.position.x == 0f));

            var navigation = car.GetComponent<TSNavigation>();
            for (int i = 0; i < 600 && navigation.currentLane == 0; i++) Player.Run(1);
            Assert.Equal(1, navigation.currentLane);
            for (int i = 0; i < 600 && car.transform.position != spawner.unusedCarsPosition; i++) Player.Run(1);
            Assert.Equal((1, 2), (navigation.currentLane, navigation.currentWaypoint));
            for (int i = 0; i < 120 && Placed().Length < cars; i++) Player.Run(1);
            Player.Run(3);
            Assert.Contains(Placed(), c => c.aiEnabled && c.CarSpeed > 0 && c.GetComponent<TSNavigation>().currentLane == 0);
            Assert.Equal(cars, Placed().Length);

            traffic.TrafficIntensity = 0f;
            Assert.Equal(0, spawner.Amount);
            Assert.Empty(Placed());
            traffic.TrafficIntensity = 1f;
            for (int i = 0; i < 120 && Placed().Length < 2; i++) Player.Run(1);
            Assert.Equal(2, Placed().Length);
        }
    }
}
