using TellaDor;
using TellaDor.Services;
using TellaDor.Signals;
using UnityEngine;
using UnityEngine.StandIn;
using VehicleDynamics;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class MachineSnowPlowTests
    {
        // The wedge snowplow of an exercise, driven by the snow plow's controls as the board's switches and buttons would
        // hold them (scripted presses): with blade control on, lifting raises the blade and turning turns the left blade,
        // the model's arm and blade follow; the salt control switches the spreader on at the chosen level and its
        // particles play.
        // Holds the board's buttons of these actions for some frames, as scripted presses.
        internal static void Hold(int frames, params RewiredActions[] actions)
        {
            var board = ProjectContext.Instance.Container.Resolve<FalseEventsControllerForRewired>();
            for (int i = 0; i < frames; i++)
            {
                foreach (RewiredActions action in actions) board.ThrowsAction((int)action);
                Player.Run(1);
            }
        }

        [Fact]
        public void SnowPlowControlsMoveItsBladesAndSpreadSalt()
        {
            DiContainer scene = ExerciseRunTests.StartExercise("SNOWPLOW_WEDGE");
            var vehicles = scene.Resolve<IVehicleService>();
            var signal = scene.Resolve<SpawnRequestedSignalByTransform>();
            var spawnPoint = scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1);
            signal.Fire(spawnPoint.transform);
            Player.Run(180);

            ISnowPlow snowPlow = vehicles.MainVehicle.Dynamics.GetInteriorComponent<ISnowPlow>();
            Transform model = vehicles.MainVehicle.Model3D.transform;
            Hold(60, RewiredActions.LiftUpSnowplowK);
            Assert.Equal(0f, snowPlow.Lift);
            Hold(60, RewiredActions.SnowplowControlK, RewiredActions.LiftUpSnowplowK, RewiredActions.TurnLeftSnowplowBladeLeftK);
            Assert.True(snowPlow.Lift > 0f && snowPlow.LeftBlade.Turn < 0f);
            Assert.Equal(snowPlow.LiftPercentage * 20f, model.Find("BladeArm").localEulerAngles.x, 2f);
            Assert.Equal(snowPlow.LeftBlade.TurnPercentage * 60f, model.Find("BladeArm/LeftBlade").localEulerAngles.y, 2f);

            Hold(5, RewiredActions.SaltControlK, RewiredActions.SaltSpreaderLevelK);
            Assert.True(snowPlow.SaltSpreader.IsOn && snowPlow.SaltSpreader.SpreadRate > 0f);
            Assert.True(model.Find("SaltSpreader/Salt").GetComponent<ParticleSystem>().isPlaying);
        }
    }
}
