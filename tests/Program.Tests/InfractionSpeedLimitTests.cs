using System.Collections.Generic;
using HutongGames.PlayMaker;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.Signals;
using UnityEngine;
using TrainingManager;
using UnityEngine.StandIn;
using VehicleDynamics;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class InfractionSpeedLimitTests
    {
        // Job (infractions in the exercise): the truck driven by the keys above its speed limit (60 km/h) commits the speed-limit
        // infraction, raised once with its text key from the results database; it reaches the HUD's infractions bar (by
        // the bus), takes the exercise's 4 points for it off the licence's 12 (as a TM exercise sets them), and is
        // counted in the exercise's statistics.
        [Fact]
        public void SpeedingRaisesTheInfractionForTheHudTheLicenceAndTheStatistics()
        {
            DiContainer scene = ExerciseRunTests.StartExercise(menu: project =>
            {
                TmExercise exercise = project.Resolve<IContextService>().CurrentExerciseConfiguration.ExerciseTemplate.TrainingManagerExercise;
                exercise.TotalLicensePoints = 12;
                exercise.Infractions = new List<TMInfraction> { new TMInfraction(((int)InfractionId.SpeedLimit).ToString(), 4) };
            });
            Transform spawnPoint = scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform;
            spawnPoint.rotation = Quaternion.Euler(0, 180, 0); // away from the stop line
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(spawnPoint);
            scene.Resolve<IGUIService>().ChangeScreen("InGameScreen");
            Player.Run(60);
            var infractions = scene.Resolve<IInfractionService>();
            var raised = new List<InfractionEventData>();
            infractions.SubscribeAnyInfraction(raised.Add);
            VehiclePhysics.VehicleBase truck = scene.Resolve<IVehicleService>().MainVehicle.Dynamics.VehicleBase;

            InputDriveTests.DriveOff();
            Player.Run(60 * 14);
            InputDriveTests.Press(KeyCode.C);
            InputDriveTests.Tap(KeyCode.E);
            InputDriveTests.Press(KeyCode.C, false);
            Player.Run(60 * 20);
            InputDriveTests.Press(KeyCode.UpArrow, false);
            Assert.InRange(truck.speed * 3.6f, 65f, 80f);

            InfractionEventData speeding = Assert.Single(raised);
            Assert.Equal((InfractionId.SpeedLimit, "Infraction_SpeedLimit"), (speeding.Id, speeding.LocutionKey));
            Assert.Equal("x1", Object.FindObjectOfType<HDES_IG_InfractionsBar>().counterInfraction.text);
            Assert.Equal(8, scene.Resolve<IDriverLicenseService>().CurrentPoints);

            PlayMakerFSM fsm = ExerciseRunTests.ExerciseFsm(scene);
            fsm.SendEvent("End");
            Player.Run(60 * 5 + 30);
            Assert.Equal("1", scene.Resolve<IContextService>().CurrentExerciseStatistics["SPEED_LIMIT"]);
            Object.DestroyImmediate(fsm.gameObject);
        }
    }
}
