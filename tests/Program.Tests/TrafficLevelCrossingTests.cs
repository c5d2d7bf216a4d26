using TellaDor.Services;
using TellaDor.Signals;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class TrafficLevelCrossingTests
    {
        // Job (a train at the level crossing): the instructor's train request (SpawnTrainInLevelCrossing) has the factory make
        // the train, which starts on LevelCrossing1's railway lane (lane 2) and runs through the crossing; the crossing's light
        // turns red and its barrier comes down; at the end of the railway the train is put away and a new request is taken
        // (one made while the train runs is not).
        // The truck's perception knows it is at a railway (RailwaySensor) by the crossing, not elsewhere.
        [Fact]
        public void ARequestedTrainRunsThroughTheLevelCrossingAndIsReleasedAtTheEnd()
        {
            DiContainer scene = ExerciseRunTests.StartExercise();
            var traffic = scene.Resolve<ITrafficService>();
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform);
            Player.Run(30);
            var truck = scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle;
            Assert.False(truck.PerceptionController.InARailway);
            truck.Dynamics.VehicleBase.transform.position = new Vector3(94, 0, 0);
            Player.Run(3);
            Assert.True(truck.PerceptionController.InARailway);
            var light = GameObject.Find("LevelCrossing1Light").GetComponent<LogicTrafficLight>();
            Assert.True(light.LightOn() == TSTrafficLight.LightType.Green && light.barrier.transform.localEulerAngles.x == 270f);

            traffic.SpawnTrainInLevelCrossing();
            SMKTrafficAI train = System.Array.Find(Object.FindObjectsOfType<SMKTrafficAI>(), ai => ai.myVehicleType == TSLaneInfo.VehicleType.Train);
            Assert.True(train.gameObject.activeSelf && train.transform.position.z < -39f);
            Player.Run(360);
            Assert.Equal(TSTrafficLight.LightType.Red, light.LightOn());
            Assert.True(light.redLight.activeSelf && light.barrier.transform.localEulerAngles.x == 0f);
            Assert.True(train.transform.position.z > 0f && train.transform.position.x == 100f);
            traffic.SpawnTrainInLevelCrossing();
            Assert.Single(Object.FindObjectsOfType<SMKTrafficAI>(), ai => ai.myVehicleType == TSLaneInfo.VehicleType.Train);

            for (int i = 0; i < 1200 && train.gameObject.activeSelf; i++) Player.Run(1);
            Assert.False(train.gameObject.activeSelf);
            Assert.Equal(new Vector3(100, 0, 40), train.transform.position);
            traffic.SpawnTrainInLevelCrossing();
            SMKTrafficAI next = System.Array.Find(Object.FindObjectsOfType<SMKTrafficAI>(), ai => ai.myVehicleType == TSLaneInfo.VehicleType.Train);
            Assert.True(next != train && next.transform.position.z < -39f);
        }
    }
}
