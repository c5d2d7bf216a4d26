using System.Linq;
using HutongGames.PlayMaker;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.PlayMaker.Actions;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Signals;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.StandIn;
using VehicleDynamics;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class ExerciseRunTests
    {
        // What the product's FSMs do after a passed licence check, on the program as the start boots it: the login leaves the
        // free practice and the school server's session id in the context (the product's first template, the default parameters), the menu's FSM starts the
        // session clock (SMKTimeManager.InitializeExercise), sets the network's online scene (SetOcclusionScene) and starts the
        // network (StartNetAction), whose host loads it; the frames run until its
        // orchestrator has loaded the exercise; booted and menu, if given, do on the project what is done after the boot and
        // what the menus do before the load (screens, parameters); login, if given, is another login's path instead of the
        // free practice. The simulation scene's container.
        internal static DiContainer StartExercise(string vehicleType = "RIGID_TRUCK", System.Action<DiContainer> menu = null, System.Action<DiContainer> booted = null, System.Action<DiContainer> login = null)
        {
            DiContainer project = StartTests.Boot(TestData.Folder);
            booted?.Invoke(project);
            var configuration = project.Resolve<IConfiguration>();
            var context = project.Resolve<IContextService>();
            if (login != null) login(project);
            else
            {
                context.CurrentExerciseConfiguration = new ExerciseConfiguration(configuration.ExerciseTemplatesDB[configuration.ProductExercises[0]]);
                var parameters = ParamHelper.DefaultParams();
                parameters["VEHICLE_TYPE"] = vehicleType;
                context.ValidateParameters(parameters);
                context.SetVariableValue("SessionID", "S1");
            }
            menu?.Invoke(project);
            project.Resolve<SMKTimeManager>().InitializeExercise();
            var network = project.Resolve<INetworkService>();
            network.SetSimulationScene("SimulationScene");
            network.StartNetwork();
            Player.Run(2);
            DiContainer scene = Object.FindObjectsOfType<SceneContext>().Single().Container;
            for (int i = 0; i < 900 && !scene.Resolve<IOrchestrator>().OrchestratorReady; i++) Player.Run(1);
            return scene;
        }

        // The exercise FSM's end: OnExerciseEnd and OrchestratorFinalizeExerciseAction, from its Drive state (after the states
        // load adds first, if given), injected from the container.
        internal static PlayMakerFSM ExerciseFsm(DiContainer container, System.Action<Fsm> load = null)
        {
            var fsm = new GameObject("ExerciseFSM").AddComponent<PlayMakerFSM>();
            load?.Invoke(fsm.Fsm);
            fsm.Fsm.AddState("Drive").AddTransition("End", "End");
            fsm.Fsm.AddState("End").AddAction<OnExerciseEnd>();
            fsm.Fsm.GetState("End").AddTransition("FINISHED", "Close");
            fsm.Fsm.AddState("Close").AddAction<OrchestratorFinalizeExerciseAction>();
            fsm.Fsm.GetState("Close").AddTransition("FINISHED", "Menu");
            fsm.Fsm.AddState("Menu");
            fsm.gameObject.AddComponent<FsmInjector>();
            container.InjectGameObject(fsm.gameObject);
            return fsm;
        }

        [Theory]
        [InlineData("RIGID_TRUCK")]
        [InlineData("URBAN_BUS")]
        [InlineData("MERCEDES_ACTROS_TRAILER")]
        [InlineData("SNOWPLOW_WEDGE")]
        public void ExerciseLoadsWithItsVehicleRunsAndCloses(string vehicleType)
        {
            DiContainer scene = StartExercise(vehicleType);
            var orchestrator = scene.Resolve<IOrchestrator>();
            var vehicles = scene.Resolve<IVehicleService>();
            Assert.True(orchestrator.OrchestratorReady);
            Assert.Equal(vehicleType, vehicles.StaticInfo.MenuKey);

            Transform spawnPoint = scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform;
            spawnPoint.position = new Vector3(5, 0, 20);
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(spawnPoint);
            Player.Run(120);
            Assert.Equal(spawnPoint.position, vehicles.MainVehicle.Transform.position);

            PlayMakerFSM fsm = ExerciseFsm(scene);
            fsm.SendEvent("End");
            Player.Run(60 * 5 + 30);
            Assert.Equal("Menu", fsm.Fsm.ActiveStateName);
            Assert.False(vehicles.IsServiceReady);
            Object.DestroyImmediate(fsm.gameObject);
        }

        // A network object of the exercise (NetCreate, spawned by the host with its requester's authority) is destroyed at
        // its owner's request, and not at another station's.
        [Fact]
        public void NetObjectIsDestroyedOnlyAtItsOwnersRequest()
        {
            DiContainer scene = StartExercise();
            var creation = scene.Resolve<IGameObjectCreationService>();
            GameObject cameras = null;
            creation.NetCreate(Resources.Load<GameObject>("Vehicles/TruckExternalCameras"), go => cameras = go);
            var other = new NetworkClient();
            other.Connect("localhost", NetworkServer.listenPort);
            Player.Run(3);
            Assert.NotNull(cameras);

            other.connection.Send((short)NetMessageType.DESTROY_REQUEST, new DestroyRequestNetMessage(cameras.GetComponent<NetworkIdentity>()));
            Player.Run(3);
            Assert.True(cameras != null);
            creation.Destroy(cameras);
            Player.Run(3);
            Assert.True(cameras == null);
            other.Shutdown();
        }
    }
}
