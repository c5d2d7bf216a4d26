using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Signals;
using UnityEngine;
using UnityEngine.StandIn;
using VehicleDynamics;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class TrafficLightsTests
    {
        private static void RunUntil(LogicTrafficLight light, TSTrafficLight.LightType on)
        {
            for (int i = 0; i < 1200 && light.LightOn() != on; i++) Player.Run(1);
        }

        // Job (traffic lights): the scenery's light (green 8 s, yellow 2, red 6) cycles and lights its lamp; a traffic car that
        // comes to it at red waits at its line until green; the user vehicle driven through it raises the lane events and the
        // light's seen, crossed and finished events, and the traffic service knows its lane.
        [Fact]
        public void TheLightCyclesHoldsTheTrafficAtRedAndTheUserVehicleCrossingItRaisesTheEvents()
        {
            DiContainer scene = ExerciseRunTests.StartExercise(menu: project =>
                project.Resolve<IContextService>().OriginalExerciseParameteres["TRAFFIC_INTENSITY"] = "1.00");
            var traffic = (TrafficService)scene.Resolve<ITrafficService>();
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform);
            var light = Object.FindObjectOfType<LogicTrafficLight>();

            RunUntil(light, TSTrafficLight.LightType.Yellow);
            Assert.True(light.yellowLight.activeSelf && !light.greenLight.activeSelf);
            TSTrafficAI car = traffic.TrafficSpawner.TrafficCars[0];
            traffic.SpawnTrafficEntity(car, 0);
            RunUntil(light, TSTrafficLight.LightType.Red);
            Player.Run(300);
            Assert.True(light.redLight.activeSelf);
            Assert.Equal(new Vector3(0, 0, 30), car.transform.position);
            RunUntil(light, TSTrafficLight.LightType.Green);
            Player.Run(60);
            Assert.True(car.transform.position.x > 0f);

            var events = new List<string>();
            traffic.NewNodeReached += lane => events.Add("lane " + lane.Id + (lane.Connector != null ? " connector" : ""));
            traffic.TrafficLightWatched += l => events.Add("light seen");
            traffic.TrafficLightCrossed += l => events.Add("light crossed");
            traffic.TrafficLightFinished += l => events.Add("light finished");
            Transform truck = scene.Resolve<IVehicleService>().MainVehicle.Dynamics.VehicleBase.transform;
            foreach (Vector3 at in new[] { new Vector3(0, 0, 26), new Vector3(2, 0, 33), new Vector3(5, 0, 35.2f), new Vector3(15, 0, 35.2f) })
            {
                truck.position = at;
                Player.Run(3);
            }
            Assert.Equal(new[] { "lane 0", "light seen", "lane 0 connector", "light crossed", "lane 0 connector", "light finished", "lane 1" }, events);
            Assert.Equal(1, traffic.CurrentLaneInfo().Id);
        }

        // The lights are the simulator's: the instructor station (a second program instance) asks for them (TRAFFICLIGHT_REQUEST)
        // and shows, without cycling its own, the light each one has on the simulator (TRAFFICLIGHT_INFO, sent a tenth of a second).
        [Fact]
        public void TheInstructorStationShowsTheSimulatorsLights()
        {
            ExerciseRunTests.StartExercise();
            var light = Object.FindObjectOfType<LogicTrafficLight>();
            var answers = new System.Collections.Concurrent.BlockingCollection<string>();
            var pi = NetInstructorProcess.Start(answers);
            try
            {
                Assert.Equal("ready True RIGID_TRUCK", NetInstructorProcess.Wait(answers));
                foreach (var on in new[] { TSTrafficLight.LightType.Red, TSTrafficLight.LightType.Green })
                {
                    RunUntil(light, on);
                    NetInstructorProcess.Wait(answers, 30);
                    pi.StandardInput.WriteLine("light");
                    Assert.Equal("light " + on, NetInstructorProcess.Wait(answers));
                }
            }
            finally
            {
                pi.StandardInput.WriteLine("quit");
                pi.WaitForExit(10000);
            }
        }

        // Crossings: a pedestrian the instructor or the script sends (SpawnCrossingEntityByDifficulty, as MojoSharp's Traffic.Cross)
        // steps off beside the user's lane ahead, walks across it and is put away after its time; the event log records it.
        [Fact]
        public void APedestrianSentCrossesTheLaneAheadAndIsLogged()
        {
            DiContainer scene = ExerciseRunTests.StartExercise();
            var traffic = scene.Resolve<ITrafficService>();
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform);
            Player.Run(30);

            traffic.SpawnCrossingEntityByDifficulty(TCrossingEntityType.pedestrian, TDifficulty.Medium);
            Transform walker = Object.FindObjectOfType<CrossingEntityMovement>().transform;
            Assert.True(walker.position.x > 20f && walker.position.z > 19f && walker.position.z < 20f);
            for (int i = 0; i < 1500 && walker.position.x > -1f; i++) Player.Run(1);
            Assert.InRange(walker.position.x, -1.1f, -1f);
            Assert.Contains(scene.Resolve<TellaDor.EventLog.EventHistoryLogger>().eventHistoryLog, e => e.Body.EndsWith(" pedestrian"));
            Player.Run(600);
            Assert.True(walker.position.y > 1000f);
        }
    }
}
