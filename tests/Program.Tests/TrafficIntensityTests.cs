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
        // Job (traffic in the exercise): a scenario with traffic at TRAFFIC_INTENSITY 1 has the spawner's two cars made by
        // the traffic factory (the scenery's traffic setting: all Golfs); the first is placed on lane 0, shown once the
        // exercise runs and driven along the lane, through its connector, to the end of lane 1; the instructor's
        // intensity 0 clears the traffic.
        [Fact]
        public void TrafficAtTheExerciseIntensityDrivesTheLanesUntilTheInstructorClearsIt()
        {
            DiContainer scene = ExerciseRunTests.StartExercise(menu: project =>
                project.Resolve<IContextService>().OriginalExerciseParameteres["TRAFFIC_INTENSITY"] = "1.00");
            var traffic = (TrafficService)scene.Resolve<ITrafficService>();
            Assert.Equal(2, traffic.TrafficSpawner.Amount);
            Assert.Equal(2, traffic.TrafficSpawner.TrafficCars.Length);
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform);
            Player.Run(2);

            TSTrafficAI car = traffic.TrafficSpawner.TrafficCars[0];
            Assert.True(car.aiEnabled && car.gameObject.activeSelf);
            Assert.Equal(0f, car.transform.position.x);
            Player.Run(600);
            Assert.Equal(new Vector3(25, 0, 35), car.transform.position);

            traffic.TrafficIntensity = 0f;
            Assert.Equal(0, traffic.TrafficSpawner.Amount);
            Assert.All(traffic.TrafficSpawner.TrafficCars, c => Assert.Equal(traffic.TrafficSpawner.unusedCarsPosition, c.transform.position));
        }
    }
}
