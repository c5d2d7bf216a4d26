using System.IO;
using System.Linq;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Replay;
using TellaDor.Signals;
using UnityEngine;
using UnityEngine.StandIn;
using VehicleDynamics;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class ReplayRecordTests
    {
        // The simulator's exercise behind the licence check (ExerciseRunTests.StartExercise, session S1) with the vehicle
        // given: it spawns, drives off with the keys, brakes to a stop and the exercise FSM ends it. The scene's container;
        // where the user vehicles' graphics (Model3D) stood at the end.
        internal static DiContainer Record(string vehicleType, out Vector3[] stopped)
        {
            foreach (string old in Directory.GetFiles(".", "*_S1.smk*", SearchOption.AllDirectories)) File.Delete(old);
            DiContainer scene = ExerciseRunTests.StartExercise(vehicleType);
            InputDriveTests.SpawnTruck(scene);
            try
            {
                InputDriveTests.DriveOff();
                Player.Run(100);
                Input.SetKey(KeyCode.UpArrow, false);
                InputDriveTests.Press(KeyCode.Space);
                Player.Run(120);
                stopped = scene.Resolve<IVehicleService>().Select(v => v.Model3D.transform.position).ToArray();
                ExerciseRunTests.ExerciseFsm(scene).SendEvent("End");
                Player.Run(60 * 5 + 30);
            }
            finally
            {
                Input.SetKey(KeyCode.UpArrow, false);
                Input.SetKey(KeyCode.Space, false);
            }
            return scene;
        }

        // Job (record): the record service writes the session's replay in its layout (header, exercise, the truck and the
        // service recorder) and packs it at the end; the telemetry file beside it has a line a second; the statistics
        // of the product's filter are gathered at the end.
        [Fact]
        public void ExerciseIsRecordedWithItsTelemetryAndStatistics()
        {
            DiContainer scene = Record("RIGID_TRUCK", out _);

            Assert.False(File.Exists("Temp/replay_S1.smkr"));
            Assert.True(new ReplayFileManager().ReadTopFileInformationAndClose("Temp/replay_S1.smkrz", out ReplayTopInformation top));
            Assert.Equal("RIGID_TRUCK", top.header.Vehicle);
            string[] lines = File.ReadAllLines("Temp/telemetry_S1.smkt");
            Assert.StartsWith("Timestamp;PosX", lines[0]);
            Assert.True(lines.Length > 5);
            Assert.All(lines.Skip(1).Select((line, second) => (line, second)), l => Assert.StartsWith(l.second + ";", l.line));
            Assert.Contains("<DISTANCE_TRAVELED>", scene.Resolve<IContextService>().XmlStatistics);
        }
    }
}
