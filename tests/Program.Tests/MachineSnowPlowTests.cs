using HutongGames.PlayMaker;
using TellaDor;
using TellaDor.PlayMaker.Actions;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Vehicles;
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

        // Rule (the snowplow's infraction "blade raised with snow on the road"): driving on snow with the blade down,
        // clearing it, is no infraction; with the blade raised over the snow the exercise FSM's check reports it.
        [Fact]
        public void DrivingOnSnowWithTheBladeRaisedIsTheInfraction()
        {
            float affectedHeight = 0.2f;
            var (blade, b) = Fake.Pair<IBlade>();
            b.Answers["AffectedHeight"] = () => affectedHeight;
            var (snowPlow, s) = Fake.Pair<ISnowPlow>();
            s.Answers["LeftBlade"] = s.Answers["RightBlade"] = () => blade;
            var (dynamics, d) = Fake.Pair<IVehicle>();
            d.Answers["GetInteriorComponent"] = () => snowPlow;
            var (vehicle, v) = Fake.Pair<IUserVehicle>();
            v.Answers["Dynamics"] = () => dynamics;
            var (vehicles, vs) = Fake.Pair<IVehicleService>();
            vs.Answers["MainVehicle"] = () => vehicle;
            var surface = new GameObject("Snow").AddComponent<DeformableSurfaceEnvironment>();
            surface.SetThicknessSnow(ThicknessSnowMode.Snow15);
            var (environment, e) = Fake.Pair<IEnvironmentComponents>();
            e.Answers["DeformableSurfaceEnvironment"] = () => surface;

            var fsm = new GameObject("ExerciseFSM").AddComponent<PlayMakerFSM>();
            fsm.Fsm.AddState("Plough").AddAction<CheckShovelWithSnow>(a =>
            {
                a.vehicleSpeed = new FsmFloat { Value = 20f };
                a.minVehicleSpeed = 5f;
                a.negligibleHDif = 0.01f;
                a.sendInfractionEvent = FsmEvent.GetFsmEvent("Infraction");
            });
            fsm.Fsm.GetState("Plough").AddTransition("Infraction", "Reported");
            fsm.Fsm.AddState("Reported");
            var container = new DiContainer();
            container.BindInstance(vehicles);
            container.BindInstance(Fake.Of<IDataBusService>());
            container.BindInstance(environment);
            fsm.gameObject.AddComponent<FsmInjector>();
            container.InjectGameObject(fsm.gameObject);
            ((System.Action)vs.Calls.Find(c => c.Name == "SubscribeVehicleReady").Args[0])();

            Player.Run(30);
            Assert.Equal("Plough", fsm.Fsm.ActiveStateName);
            affectedHeight = 0f;
            Player.Run(30);
            Assert.Equal("Reported", fsm.Fsm.ActiveStateName);
            Object.DestroyImmediate(fsm.gameObject);
        }
    }
}
