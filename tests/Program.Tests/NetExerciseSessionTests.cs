using System.Collections.Concurrent;
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Signals;
using TellaDor.Services.Telemetry;
using VehicleDynamics;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class NetExerciseSessionTests
    {
        // Job 2: beside the simulator's running exercise, the instructor station (a second program instance in Instructor mode)
        // connects, goes through the client ready steps, receives the exercise (NetExerciseConfigurationPlugin), loads its
        // scene to the end and mirrors the simulator's vehicle (VEHICLE_INFO: the server's objects copied on the PI; the model's
        // TransformSync carries it to the spawn point, and the Actros's semitrailer with it; the PI copies every object the
        // simulator spawns, the bus's pooled passengers from the bundle too). Each instance builds its own vehicle, whose pieces
        // on the other are copies without authority: while the simulator's truck, bus, snowplow, Actros or tanker is driven, the PI asks
        // for telemetry and presses a button; the PI's session clock (SMKTimeManager, started as its FSM does) has the simulator's
        // time left; the simulator ends the exercise with the PI joined; neither instance logs an exception.
        [Theory]
        [InlineData("RIGID_TRUCK")]
        [InlineData("URBAN_BUS")]
        [InlineData("SNOWPLOW_WEDGE")]
        [InlineData("MERCEDES_ACTROS_TRAILER")]
        [InlineData("TANKER_TRUCK")]
        public void InstructorStationJoinsTheSimulatorsExercise(string vehicleType)
        {
            DiContainer scene = ExerciseRunTests.StartExercise(vehicleType);
            var exceptions = new List<string>();
            Application.LogCallback log = (condition, stack, type) => { if (type == LogType.Exception || condition.StartsWith("Trying to send command")) exceptions.Add(condition + " " + stack.Split('\n')[0].Trim()); };
            Application.logMessageReceived += log;
            var answers = new BlockingCollection<string>();
            var pi = NetInstructorProcess.Start(answers);
            try
            {
                string ready = NetInstructorProcess.Wait(answers);
                Assert.Equal("ready True " + vehicleType, ready);
                // The PI's session clock asked the simulator's time left (SESSIONTIME_REQUEST) and counts it down.
                Assert.InRange(TimeLeft(pi, answers), scene.Resolve<SMKTimeManager>().GetCurrentTime() - 1, scene.Resolve<SMKTimeManager>().GetCurrentTime() + 1);

                Transform spawnPoint = scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform;
                spawnPoint.position = new Vector3(5, 0, 20);
                scene.Resolve<SpawnRequestedSignalByTransform>().Fire(spawnPoint);
                NetInstructorProcess.Wait(answers, 240);
                var model = scene.Resolve<IVehicleService>().MainVehicle.Model3D;
                pi.StandardInput.WriteLine("vehicle");
                Assert.Equal(vehicleType + " " + model.name + " " + spawnPoint.position, NetInstructorProcess.Wait(answers));
                if (vehicleType == "MERCEDES_ACTROS_TRAILER")
                {
                    pi.StandardInput.WriteLine("trailer");
                    Assert.Equal("trailer " + scene.Resolve<IVehicleService>().Trailers[0].Model3D.transform.position, NetInstructorProcess.Wait(answers));
                }

                foreach (KeyCode key in new[] { KeyCode.K, KeyCode.T })
                {
                    Input.SetKey(key, true);
                    NetInstructorProcess.Wait(answers, 30);
                    Input.SetKey(key, false);
                }
                Input.SetKey(KeyCode.UpArrow, true);
                pi.StandardInput.WriteLine("telemetry GasPedal");
                Assert.NotNull(NetInstructorProcess.Wait(answers));
                pi.StandardInput.WriteLine("press " + ButtonInputCode.F2);
                NetInstructorProcess.Wait(answers, 60);

                // The simulator ends the exercise: the PI acknowledges the closing (PI_LEAVING_SESSION), the simulator finalizes and
                // destroys the session's objects, the PI's own vehicle too; the PI runs on two seconds of its time without them.
                Input.SetKey(KeyCode.UpArrow, false);
                PlayMakerFSM fsm = ExerciseRunTests.ExerciseFsm(scene);
                fsm.SendEvent("End");
                for (int i = 0; i < 1200 && fsm.Fsm.ActiveStateName != "Menu"; i++) NetInstructorProcess.Wait(answers, 1);
                Assert.Equal("Menu", fsm.Fsm.ActiveStateName);
                Object.DestroyImmediate(fsm.gameObject);
                for (var (end, i) = (TimeLeft(pi, answers), 0); i < 1000 && TimeLeft(pi, answers) > end - 2; i++) { }
                pi.StandardInput.WriteLine("exceptions");
                Assert.Equal("exceptions", NetInstructorProcess.Wait(answers));
                Assert.Empty(exceptions);
            }
            finally
            {
                Input.SetKey(KeyCode.UpArrow, false);
                Application.logMessageReceived -= log;
                pi.StandardInput.WriteLine("quit");
                pi.WaitForExit(10000);
            }
        }

        static float TimeLeft(System.Diagnostics.Process pi, BlockingCollection<string> answers)
        {
            pi.StandardInput.WriteLine("time");
            return float.Parse(NetInstructorProcess.Wait(answers).Substring(5), System.Globalization.CultureInfo.InvariantCulture);
        }

        // Job 4: the instructor station asks for the live telemetry (PITelemetryService, TELEMETRY_REQUEST); the simulator's
        // telemetry sends its values every 0.3 s, and the PI panels' telemetry (IGlobalTelemetryService) reads them; a request
        // the simulator refuses comes back to the PI as an error.
        [Fact]
        public void LiveTelemetryReachesTheInstructorPanels()
        {
            DiContainer scene = ExerciseRunTests.StartExercise();
            var answers = new BlockingCollection<string>();
            var pi = NetInstructorProcess.Start(answers);
            try
            {
                Assert.Equal("ready True RIGID_TRUCK", NetInstructorProcess.Wait(answers));
                Input.SetKey(KeyCode.UpArrow, true);
                string gas = null;
                for (int i = 0; i < 20 && gas != "1"; i++)
                {
                    NetInstructorProcess.Wait(answers, 30);
                    pi.StandardInput.WriteLine("telemetry GasPedal");
                    gas = NetInstructorProcess.Wait(answers);
                }
                Assert.Equal("1", gas);
                Assert.Equal(1f, scene.Resolve<ITelemetryService>().GetValue(TelemetryId.GasPedal));

                // The exercise has locked the traffic; the traffic asked of it (as the instructor's traffic buttons ask) is refused
                // and the PI is told so (PI_ERROR).
                var traffic = scene.Resolve<ITrafficService>();
                traffic.TrafficIntensityLocked = true;
                traffic.TrafficIntensity = 1f;
                Assert.Equal("error TRAFFIC", NetInstructorProcess.Wait(answers));
            }
            finally
            {
                Input.SetKey(KeyCode.UpArrow, false);
                pi.StandardInput.WriteLine("quit");
                pi.WaitForExit(10000);
            }
        }

        // Job 4: an infraction on the simulator (speeding) is sent to the PI (INFRACTION_EVENT), whose infraction service
        // raises it as the product asks (Product_InfractionsNotification).
        [Fact]
        public void SpeedingOnTheSimulatorIsReportedToTheInstructor()
        {
            DiContainer scene = ExerciseRunTests.StartExercise();
            var answers = new BlockingCollection<string>();
            var pi = NetInstructorProcess.Start(answers);
            try
            {
                Assert.Equal("ready True RIGID_TRUCK", NetInstructorProcess.Wait(answers));
                scene.Resolve<SpawnRequestedSignalByTransform>().Fire(scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform);
                Player.Run(60);
                VehiclePhysics.VehicleBase truck = scene.Resolve<IVehicleService>().MainVehicle.Dynamics.VehicleBase;
                string answer = null;
                for (int i = 0; i < 120 && answer == null; i++)
                {
                    truck.cachedRigidbody.velocity = truck.cachedTransform.forward * 25f; // 90 km/h
                    answer = NetInstructorProcess.Wait(answers, 1);
                }
                Assert.Equal("infraction SpeedLimit Infraction_SpeedLimit", answer ?? NetInstructorProcess.Wait(answers));
            }
            finally
            {
                pi.StandardInput.WriteLine("quit");
                pi.WaitForExit(10000);
            }
        }

        // Job 3: an instructor's press on a panel button (HCOM_PI_Value, PIEventNetMessage) crosses to the simulator, whose Net
        // controller presses the action on its input: F2 there turns the camera to the external pivot.
        [Fact]
        public void InstructorPressReachesTheSimulatorsInput()
        {
            DiContainer scene = ExerciseRunTests.StartExercise();
            var answers = new BlockingCollection<string>();
            var pi = NetInstructorProcess.Start(answers);
            try
            {
                Assert.Equal("ready True RIGID_TRUCK", NetInstructorProcess.Wait(answers));
                var cameras = scene.Resolve<IAWSCameraService>();
                GameObject driving = cameras.CurrentPivot;
                pi.StandardInput.WriteLine("press " + ButtonInputCode.F2);
                for (int i = 0; i < 600 && cameras.CurrentPivot == driving; i++) NetInstructorProcess.Wait(answers, 1);
                Assert.NotEqual(driving, cameras.CurrentPivot);
                Player.Run(2); // the Net controller lets the press go in its next frame; its buttons are the process's Rewired player's
            }
            finally
            {
                pi.StandardInput.WriteLine("quit");
                pi.WaitForExit(10000);
            }
        }
    }
}
