using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.Signals;
using UnityEngine;
using UnityEngine.StandIn;
using VehicleDynamics;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class PerceptionSensorsTests
    {
        // Job (perception feeding the infractions): the truck's eyes (SightAwareness) see the scenery's stop line
        // (StopLine1, tagged StopTrigger); its stop trigger sensor tells the stop-line rule of the infractions prefab,
        // which raises ToRunAStop (its text from the results database) when the truck drives through without standing still there for a second.
        [Fact]
        public void DrivingThroughTheStopLineIsSeenAndRaisesTheInfraction()
        {
            DiContainer scene = ExerciseRunTests.StartExercise();
            Transform spawnPoint = scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform;
            spawnPoint.SetPositionAndRotation(new Vector3(0, 0, 190), Quaternion.identity);
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(spawnPoint);
            Player.Run(60);
            var raised = new List<InfractionEventData>();
            scene.Resolve<IInfractionService>().SubscribeAnyInfraction(raised.Add);
            VehiclePhysics.VehicleBase truck = scene.Resolve<IVehicleService>().MainVehicle.Dynamics.VehicleBase;

            for (int i = 0; i < 180; i++)
            {
                truck.cachedRigidbody.velocity = Vector3.forward * 8f;
                Player.Run(1);
            }

            InfractionEventData stop = Assert.Single(raised);
            Assert.Equal((InfractionId.ToRunAStop, "Infraction_ToRunAStop"), (stop.Id, stop.LocutionKey));
        }

        // Job (perception feeding the aids): a car beside and behind the truck on its left is in the blind spot sensor; with
        // the left blinker held, the truck's perception sound (VehiclePerceptionAudioManager) plays the blind-spot warning.
        [Fact]
        public void ACarInTheBlindSpotSoundsTheWarningWhenSignalling()
        {
            DiContainer scene = ExerciseRunTests.StartExercise();
            Transform spawnPoint = scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform;
            spawnPoint.SetPositionAndRotation(new Vector3(0, 0, 40), Quaternion.identity);
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(spawnPoint);
            Player.Run(60);
            var vehicle = scene.Resolve<IVehicleService>().MainVehicle;
            var car = new GameObject("Car").AddComponent<BoxCollider>();
            car.transform.position = ((Component)vehicle.PerceptionController).transform.position + new Vector3(-3, 0.5f, -5);
            Input.SetKey(KeyCode.Z, true);
            Player.Run(3);
            Input.SetKey(KeyCode.Z, false);
            bool seen = vehicle.PerceptionController.IsEntityInBlindSpotOnTheLeft;
            Object.Destroy(car.gameObject);

            Assert.True(seen);
            Assert.True(AkSoundEngine.IsPlaying("Blind_Sensor_On", vehicle.Model3D));
        }
    }
}
