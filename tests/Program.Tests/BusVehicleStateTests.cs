using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.StandIn;
using VehiclePhysics;
using Xunit;
using Zenject;
using static Program.Tests.InputDriveTests;

namespace Program.Tests
{
    public class BusVehicleStateTests
    {
        // Job: driven by keys, the truck's state is written on the data bus every frame and read back: the statistics
        // count the gear shifts, the time on the throttle, the driving time and the fuel used, given at the exercise's
        // end; the telemetry file gets a line a second with the engine's rpm.
        [Fact]
        public void StatisticsAndTelemetryFollowTheDrivenTruck()
        {
            DiContainer scene = ExerciseRunTests.StartExercise();
            VPVehicleController vpp = SpawnTruck(scene);
            Tap(KeyCode.K);
            Tap(KeyCode.T);
            Press(KeyCode.C);
            Tap(KeyCode.E);
            Press(KeyCode.UpArrow);
            vpp.cachedRigidbody.velocity = vpp.transform.forward * 5f; // as VPP's physics would move it
            Press(KeyCode.C, false);
            Player.Run(180);
            Press(KeyCode.UpArrow, false);

            var bus = scene.Resolve<IDataBusService>();
            Assert.Equal(1, bus.Read<int>(DataBusKey.Gear));
            Assert.Equal(18f, bus.Read<float>(DataBusKey.Velocity), 1);
            string[] lines;
            using (var file = new FileStream("Temp/telemetry_.smkt", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                lines = new StreamReader(file).ReadToEnd().Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
            Assert.InRange(lines.Length, 5, 7);
            Assert.StartsWith("Timestamp;PosX;PosY;PosZ;Speed", lines[0]);
            Assert.Equal("18", lines.Last().Split(';')[4]);

            PlayMakerFSM fsm = ExerciseRunTests.ExerciseFsm(scene);
            fsm.SendEvent("End");
            Player.Run(60 * 5 + 30);
            var statistics = scene.Resolve<IContextService>().CurrentExerciseStatistics;
            Assert.Equal("1", statistics["GEARSHIFTS"]);
            Assert.InRange(float.Parse(statistics["GAS_TIME"], System.Globalization.CultureInfo.InvariantCulture), 3f, 3.2f);
            Assert.True(float.Parse(statistics["DRIVING_TIME"], System.Globalization.CultureInfo.InvariantCulture) > 0);
            Assert.True(float.Parse(statistics["ACCUMULATED_CONSUMPTION"], System.Globalization.CultureInfo.InvariantCulture) > 0);
            Object.DestroyImmediate(fsm.gameObject);
        }
    }
}
