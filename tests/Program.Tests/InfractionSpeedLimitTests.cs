using System.Collections.Generic;
using HutongGames.PlayMaker;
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
    public class InfractionSpeedLimitTests
    {
        // Job (infractions in the exercise): the truck driven above its speed limit (60 km/h) commits the speed-limit
        // infraction, raised once with its text key from the results database; it reaches the bus the HUD's infractions
        // bar reads, takes the template's 4 points off the licence's 12, and is counted in the exercise's statistics.
        [Fact]
        public void SpeedingRaisesTheInfractionForTheHudTheLicenceAndTheStatistics()
        {
            DiContainer scene = ExerciseRunTests.StartExercise();
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform);
            Player.Run(60);
            var infractions = scene.Resolve<IInfractionService>();
            var raised = new List<InfractionEventData>();
            infractions.SubscribeAnyInfraction(raised.Add);
            VehiclePhysics.VehicleBase truck = scene.Resolve<IVehicleService>().MainVehicle.Dynamics.VehicleBase;

            for (int i = 0; i < 60; i++)
            {
                truck.cachedRigidbody.velocity = truck.cachedTransform.forward * 25f; // 90 km/h
                Player.Run(1);
            }

            InfractionEventData speeding = Assert.Single(raised);
            Assert.Equal((InfractionId.SpeedLimit, "Infraction_SpeedLimit"), (speeding.Id, speeding.LocutionKey));
            Assert.True(scene.Resolve<IDataBusService>().TryRead(DataBusKey.Infraction, out DataBusObject onBus));
            Assert.Same(speeding, onBus.Value);
            Assert.Equal(1, infractions.Count(Category.Infraction));
            Assert.Equal(8, scene.Resolve<IDriverLicenseService>().CurrentPoints);

            PlayMakerFSM fsm = ExerciseRunTests.ExerciseFsm(scene);
            fsm.SendEvent("End");
            Player.Run(60 * 5 + 30);
            Assert.Equal("1", scene.Resolve<IContextService>().CurrentExerciseStatistics["SPEED_LIMIT"]);
            Object.DestroyImmediate(fsm.gameObject);
        }
    }
}
