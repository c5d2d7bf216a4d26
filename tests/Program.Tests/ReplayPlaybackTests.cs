using System.Linq;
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
        // Job (play back): on the PI, with the fetched session as ReplayFilePath, the FSM sets Replay mode
        // (SetSimulatorModeAction), loads the simulation scene and shows the replay screen. The replay service has read
        // the file and spawned its objects; the screen's play moves the truck frame by frame, pause holds it, a release
        // of the slider seeks; the telemetry is the file's; the replay plays to its end.
        [Fact]
        public void FetchedReplayPlaysPausesSeeksToItsEnd()
        {
            DiContainer pi = ReplayFetchTests.Fetch();
            var fsm = new GameObject("PIReplay").AddComponent<PlayMakerFSM>();
            fsm.Fsm.AddState("Replay").AddAction<SetSimulatorModeAction>(a => a.modeSelected = Mode.Replay);
            fsm.gameObject.AddComponent<FsmInjector>();
            pi.InjectGameObject(fsm.gameObject);
            Player.Run(1);
            Assert.True(pi.Resolve<ISimulatorModes>().IsReplayMode());
            SceneManager.LoadScene(1, LoadSceneMode.Single);
            Player.Run(2);
            DiContainer scene = Object.FindObjectsOfType<SceneContext>().Single().Container;
            for (int i = 0; i < 900 && !scene.Resolve<IOrchestrator>().OrchestratorReady; i++) Player.Run(1);
            pi.Resolve<IGUIService>().ChangeScreen("ReplayScreen", null);
            Player.Run(1);
            var replay = scene.Resolve<ISceneReplayService>();
            var bar = Object.FindObjectOfType<HDES_Replay>();
            Transform truck = Object.FindObjectsOfType<RegistrableIdentity>().Single(r => r.GUID == "TruckModel").transform;
            Assert.Equal("IP 127.0.0.1", Object.FindObjectOfType<HDES_Replay_GeneralPanel>().IPText.text);
            Assert.Equal(new[] { truck.gameObject }, replay.GraphicVehicles); // the service recorder's list of user vehicles

            bar.slider.value = 0.3f; // the truck drove in the second quarter of the session
            bar.playButton.onClick.Invoke();
            Player.Run(10);
            float z = truck.position.z;
            Player.Run(10);
            Assert.True(truck.position.z > z);
            bar.pauseButton.onClick.Invoke();
            z = truck.position.z;
            Player.Run(30);
            Assert.Equal(z, truck.position.z);
            bar.slider.value = 0f;
            bar.slider.OnPointerUp(new PointerEventData(EventSystem.current));
            Assert.True(truck.position.z < z);
            Assert.Equal(20f, scene.Resolve<ITelemetryService>().GetValue(TelemetryId.MotorWTem));

            bar.slider.value = 0.9f;
            bar.playButton.onClick.Invoke();
            for (int i = 0; i < 600 && replay.IsPlaying; i++) Player.Run(1);
            Assert.True(replay.CurrentReplayIndex >= replay.LastReplayIndex);
            Player.Run(60);
            Assert.True(bar.playButton.gameObject.activeSelf);
        }
    }
}
