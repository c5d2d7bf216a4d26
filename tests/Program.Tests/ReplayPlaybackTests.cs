using System.Linq;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Registry;
using TellaDor.Services.Replay;
using TellaDor.Services.Telemetry;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class ReplayPlaybackTests
    {
        // Job (play back): on the PI, with the fetched session as ReplayFilePath, the FSM sets Replay mode
        // (SetSimulatorModeAction) and loads the simulation scene; the replay service reads the file and spawns its
        // objects; play moves the truck frame by frame, pause holds it, a seek puts it back; the telemetry is the
        // file's, and the replay plays to its end.
        [Fact]
        public void FetchedReplayPlaysPausesSeeksToItsEnd()
        {
            DiContainer pi = ReplayFetchTests.Fetch();
            pi.Resolve<ISimulatorModes>().Mode = Mode.Replay;
            SceneManager.LoadScene(1, LoadSceneMode.Single);
            Player.Run(2);
            DiContainer scene = Object.FindObjectsOfType<SceneContext>().Single().Container;
            for (int i = 0; i < 900 && !scene.Resolve<IOrchestrator>().OrchestratorReady; i++) Player.Run(1);
            var replay = scene.Resolve<ISceneReplayService>();
            Transform truck = Object.FindObjectsOfType<RegistrableIdentity>().Single(r => r.GUID == "TruckModel").transform;

            replay.StartReplay(0.3f); // the truck drove in the second quarter of the session
            Player.Run(10);
            float z = truck.position.z;
            Player.Run(10);
            Assert.True(truck.position.z > z);
            replay.PauseReplay();
            z = truck.position.z;
            Player.Run(30);
            Assert.Equal(z, truck.position.z);
            replay.GoToIndex(0f);
            Assert.True(truck.position.z < z);
            Assert.Equal(20f, scene.Resolve<ITelemetryService>().GetValue(TelemetryId.MotorWTem));

            replay.StartReplay(0.9f);
            for (int i = 0; i < 600 && replay.IsPlaying; i++) Player.Run(1);
            Assert.False(replay.IsPlaying);
            Assert.True(replay.CurrentReplayIndex >= replay.LastReplayIndex);
        }
    }
}
