using System.IO;
using TellaDor.Exceptions;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using TellaDor;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class ReplayTelemetryTests
    {
        private int replayIndex;

        // ReplayTelemetryService as TelemetryInstaller binds it in replay mode: the telemetry file is named by the
        // context, the replay (here a stand-in of 100 frames) tells the current frame.
        private ReplayTelemetryService Load(string telemetryFile)
        {
            var context = new ContextService(new BaseStudent(), null);
            context.SetVariableValue("TelemetryFilePath", telemetryFile);
            var (replay, r) = Fake.Pair<ISceneReplayService>();
            r.Answers["LastReplayIndex"] = () => 100;
            r.Answers["CurrentReplayIndex"] = () => replayIndex;
            var container = new DiContainer();
            container.BindInstance<IContextService>(context);
            container.BindInstance(replay);
            container.BindInstance(Fake.Of<IGlobalTelemetryService>());
            container.BindInstance(Fake.Of<IErrorHandler>());
            var telemetry = new ReplayTelemetryService();
            container.Inject(telemetry);
            telemetry.InitializeInScene(null);
            return telemetry;
        }

        private float At(ReplayTelemetryService telemetry, int index, TelemetryId id)
        {
            replayIndex = index;
            return telemetry.GetValue(id);
        }

        // Job (telemetry in replay): the simulator's telemetry file (a line a second: time, position, values in
        // es-ES numbers, replay frame) is spread over every replay frame: zero before the first line, values
        // interpolated between lines, the gear taken from the next line, the last line held to the end.
        [Fact]
        public void TelemetryFileIsSpreadOverTheReplayFrames()
        {
            string file = Path.Combine(Directory.CreateTempSubdirectory("smkt").FullName, "telemetry_S1.smkt");
            File.WriteAllLines(file, new[]
            {
                "Timestamp;PosX;PosY;PosZ;Speed;GearShift;Replay",
                "0;1,5;0;2,5;10;1;10",
                "1;1,5;0;2,5;30,5;2;60",
            });
            var telemetry = Load(file);

            Assert.True(telemetry.ExistsTelemetryInfo());
            Assert.Equal(0f, At(telemetry, 5, TelemetryId.Velocity));
            Assert.Equal(10f, At(telemetry, 10, TelemetryId.Velocity));
            Assert.Equal(20.25f, At(telemetry, 35, TelemetryId.Velocity), 3);
            Assert.Equal(2f, At(telemetry, 35, TelemetryId.GearShift));
            Assert.Equal(30.5f, At(telemetry, 100, TelemetryId.Velocity));
            Assert.False(telemetry.TryGetValue(TelemetryId.SteerPosition, out float steer));
            Assert.Equal(-1f, steer);
        }

        // A replay whose telemetry file is missing still starts, without telemetry.
        [Fact]
        public void MissingTelemetryFileLeavesTheReplayWithoutTelemetry()
        {
            var telemetry = Load(Path.Combine(Path.GetTempPath(), "no_such_telemetry.smkt"));

            Assert.True(telemetry.IsServiceReady);
            Assert.False(telemetry.ExistsTelemetryInfo());
            Assert.False(telemetry.ContainsId(TelemetryId.Velocity));
        }
    }
}
