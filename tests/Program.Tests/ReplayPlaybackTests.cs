using System.IO;
using System.Linq;
using System.Text;
using HutongGames.PlayMaker;
using TellaDor;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Registry;
using TellaDor.Services.Replay;
using TellaDor.Services.Telemetry;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class ReplayPlaybackTests
    {
        // The PI's FSM sets Replay mode (SetSimulatorModeAction) and loads the simulation scene, whose orchestrator loads
        // the fetched replay; failed, if given, hears the load fail. The scene's container once the load is over.
        private static DiContainer PlayBack(DiContainer pi, LoadFailed failed = null)
        {
            var fsm = new GameObject("PIReplay").AddComponent<PlayMakerFSM>();
            fsm.Fsm.AddState("Replay").AddAction<SetSimulatorModeAction>(a => a.modeSelected = Mode.Replay);
            fsm.gameObject.AddComponent<FsmInjector>();
            pi.InjectGameObject(fsm.gameObject);
            Player.Run(1);
            Assert.True(pi.Resolve<ISimulatorModes>().IsReplayMode());
            SceneManager.LoadScene(1, LoadSceneMode.Single);
            Player.Run(2);
            DiContainer scene = Object.FindObjectsOfType<SceneContext>().Single().Container;
            bool over = false;
            scene.Resolve<IOrchestrator>().OnLoadFailed += (group, code, reason) => { over = true; failed?.Invoke(group, code, reason); };
            for (int i = 0; i < 900 && !over && !scene.Resolve<IOrchestrator>().OrchestratorReady; i++) Player.Run(1);
            return scene;
        }

        // Job (play back): on the PI, with the fetched session as ReplayFilePath, the FSM sets Replay mode
        // (SetSimulatorModeAction), loads the simulation scene and shows the replay screen. The replay service has read
        // the file and spawned its objects, the user vehicles' graphics among them (the Actros's: the tractor's and the
        // semitrailer's); the screen's play moves them frame by frame, pause holds them, a release of the slider seeks;
        // the telemetry is the file's; the replay plays to its end, where they stand as they stopped in the recording.
        [Theory]
        [InlineData("RIGID_TRUCK")]
        [InlineData("MERCEDES_ACTROS_TRAILER")]
        public void FetchedReplayPlaysPausesSeeksToItsEnd(string vehicleType)
        {
            DiContainer pi = ReplayFetchTests.Fetch(vehicleType, out Vector3[] stopped);
            DiContainer scene = PlayBack(pi);
            pi.Resolve<IGUIService>().ChangeScreen("ReplayScreen", null);
            Player.Run(1);
            var replay = scene.Resolve<ISceneReplayService>();
            var bar = Object.FindObjectOfType<HDES_Replay>();
            Assert.Equal("IP 127.0.0.1", Object.FindObjectOfType<HDES_Replay_GeneralPanel>().IPText.text);
            // the service recorder's list of user vehicles
            Assert.Equal(new[] { "TruckModel", "TrailerModel" }.Take(stopped.Length), replay.GraphicVehicles.Select(g => g.GetComponent<RegistrableIdentity>().GUID));
            Vector3[] Graphics() => replay.GraphicVehicles.Select(g => g.transform.position).ToArray();

            bar.slider.value = 0.3f; // the vehicle drove in the second quarter of the session
            bar.playButton.onClick.Invoke();
            Player.Run(10);
            Vector3[] at = Graphics();
            Player.Run(10);
            Assert.All(Graphics().Zip(at), p => Assert.True(p.First.z > p.Second.z, $"{p}"));
            bar.pauseButton.onClick.Invoke();
            at = Graphics();
            Player.Run(30);
            Assert.Equal(at, Graphics());
            bar.slider.value = 0f;
            bar.slider.OnPointerUp(new PointerEventData(EventSystem.current));
            Assert.All(Graphics().Zip(at), p => Assert.True(p.First.z < p.Second.z, $"{p}"));
            Assert.Equal(20f, scene.Resolve<ITelemetryService>().GetValue(TelemetryId.MotorWTem));

            bar.slider.value = 0.9f;
            bar.playButton.onClick.Invoke();
            for (int i = 0; i < 600 && replay.IsPlaying; i++) Player.Run(1);
            Assert.True(replay.CurrentReplayIndex >= replay.LastReplayIndex);
            Player.Run(60);
            Assert.True(bar.playButton.gameObject.activeSelf);
            Assert.Equal(stopped, Graphics());
        }

        // A replay that names an object the registry does not hold fails the scene's load with the replay's error.
        [Fact]
        public void ReplayOfAnUnknownObjectFailsTheLoad()
        {
            DiContainer pi = ReplayFetchTests.Fetch("RIGID_TRUCK", out _);
            var context = pi.Resolve<IContextService>();
            string unpacked = Path.Combine(Path.GetTempPath(), "unknown_object.smkr"), replay = unpacked + "z";
            Assert.Equal(1, lzma.LzmaUtilDecode(context.GetVariableValue<string>("ReplayFilePath"), unpacked));
            string content = Encoding.Latin1.GetString(File.ReadAllBytes(unpacked));
            File.WriteAllBytes(unpacked, Encoding.Latin1.GetBytes(content.Replace("TruckModel", "TruckModeX")));
            Assert.Equal(1, lzma.LzmaUtilEncode(unpacked, replay));
            context.SetVariableValue("ReplayFilePath", replay);
            string failure = null;

            PlayBack(pi, (group, code, reason) => failure = reason);

            Assert.Equal("GameObject with replayID [TruckModeX] not found", failure);
        }
    }
}
