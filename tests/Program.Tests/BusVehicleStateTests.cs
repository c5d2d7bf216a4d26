using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using TellaDor.HUD;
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
        static float Needle(AbstractHComponentDescriptor.Needle needle) => Mathf.DeltaAngle(0f, needle.Pivot.localEulerAngles.z);

        // Job: driven by keys, the truck's state is written on the data bus every frame and read back: the truck's
        // cluster (the dashboard screen, as the FSM opens it) shows its speed, rpm, fuel and dipped lights; the statistics
        // count the gear shifts, the time on the throttle, the driving time, the distance and average speed and the fuel
        // used, given at the exercise's end; the telemetry file gets a line a second with the truck's position and speed.
        [Fact]
        public void ClusterStatisticsAndTelemetryFollowTheDrivenTruck()
        {
            DiContainer scene = ExerciseRunTests.StartExercise();
            var bus = scene.Resolve<IDataBusService>();
            VPVehicleController vpp = SpawnTruck(scene);
            Vector3 start = vpp.transform.position;
            var gui = scene.Resolve<IGUIService>();
            gui.ChangeScreen("VehicleDashboardScreen");
            DriveOff();
            Tap(KeyCode.L);
            Player.Run(180);
            Press(KeyCode.UpArrow, false);

            string[] lines;
            using (var file = new FileStream("Temp/telemetry_S1.smkt", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                lines = new StreamReader(file).ReadToEnd().Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
            Assert.InRange(lines.Length, 5, 7);
            Assert.StartsWith("Timestamp;PosX;PosY;PosZ;Speed", lines[0]);
            var es = new System.Globalization.CultureInfo("es-ES");
            string[] before = lines[lines.Length - 2].Split(';'), last = lines.Last().Split(';');
            Assert.True(float.Parse(last[3], es) > float.Parse(before[3], es), $"PosZ {before[3]} then {last[3]}");
            Assert.True(float.Parse(last[4], es) > float.Parse(before[4], es), $"Speed {before[4]} then {last[4]}");

            Player.Run(60); // the needles settle on the coasting truck's speed and rpm
            float kmh = bus.Read<float>(DataBusKey.Velocity);
            Assert.Equal(vpp.speed * 3.6f, kmh, 0.1f);
            Assert.Equal(120f - 240f * kmh / 120f, Needle(Object.FindObjectOfType<HDES_TP_Velocity>().VelocityNeedle), 1);
            Assert.Equal(120f - 240f * bus.Read<float>(DataBusKey.RPM) / 3000f, Needle(Object.FindObjectOfType<HDES_TP_RPM>().RPMNeedle), 1);
            Assert.Equal(-60f, Needle(Object.FindObjectOfType<HDES_TP_Gasoline>().FuelNeedle), 0);
            var lights = Object.FindObjectOfType<HDES_TP_Lights>();
            Assert.Equal((1f, 0f), (lights.BeamLights.color.a, lights.FullBeamLights.color.a));
            Assert.Equal(1, bus.Read<int>(DataBusKey.Gear));

            Press(KeyCode.DownArrow);
            Player.Run(60);
            Press(KeyCode.DownArrow, false);
            float driven = Vector3.Distance(start, vpp.transform.position);
            gui.ChangeScreen("EmptyScreen");
            PlayMakerFSM fsm = ExerciseRunTests.ExerciseFsm(scene);
            fsm.SendEvent("End");
            Player.Run(60 * 5 + 30);
            var statistics = scene.Resolve<IContextService>().CurrentExerciseStatistics;
            Assert.Equal("1", statistics["GEARSHIFTS"]);
            Assert.InRange(float.Parse(statistics["GAS_TIME"], System.Globalization.CultureInfo.InvariantCulture), 3f, 3.3f);
            Assert.True(float.Parse(statistics["DRIVING_TIME"], System.Globalization.CultureInfo.InvariantCulture) > 0);
            Assert.Equal(driven / 1000f, float.Parse(statistics["DISTANCE_TRAVELED"], System.Globalization.CultureInfo.InvariantCulture), 0.001f);
            Assert.True(float.Parse(statistics["SPEED"], System.Globalization.CultureInfo.InvariantCulture) > 0);
            Assert.True(float.Parse(statistics["ACCUMULATED_CONSUMPTION"], System.Globalization.CultureInfo.InvariantCulture) > 0);
            Object.DestroyImmediate(fsm.gameObject);
        }
    }
}
