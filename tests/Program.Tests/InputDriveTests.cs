using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Signals;
using TellaDor.Vehicles;
using UnityEngine;
using UnityEngine.StandIn;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using VehiclePhysics;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class InputDriveTests
    {
        internal static void Press(KeyCode key, bool down = true)
        {
            Input.SetKey(key, down);
            Player.Run(3);
        }

        internal static void Tap(KeyCode key)
        {
            Press(key);
            Press(key, false);
        }

        // Starts the truck's engine and drives off in first gear at full throttle, as a driver does with the keys: key,
        // start, clutch down, gear up, throttle, clutch up.
        internal static void DriveOff()
        {
            Tap(KeyCode.K);
            Tap(KeyCode.T);
            Press(KeyCode.C);
            Tap(KeyCode.E);
            Press(KeyCode.UpArrow);
            Press(KeyCode.C, false);
        }

        // The exercise behind the licence check with the truck spawned; its vehicle controller (VPP's).
        internal static VPVehicleController SpawnTruck(DiContainer scene)
        {
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform);
            Player.Run(120);
            return (VPVehicleController)((Vehicle)scene.Resolve<IVehicleService>().MainVehicle.Dynamics).VehicleBase;
        }

        // Job: keys on the keyboard reach the truck's input modules through the input service and its filters; the
        // ignition starts the engine, the gearbox engages first gear, the brakes and the ABS switch act, and the vehicle
        // controller holds the pedals, steering and gear. With the clutch up the truck speeds up under the throttle, the
        // arrow turns its front wheels and its heading; coasting at full lock (clutch down) it keeps turning, gains no
        // speed and its sensors read that speed; and the brakes stop it where it stays.
        [Fact]
        public void KeysDriveTheTruck()
        {
            VPVehicleController vpp = SpawnTruck(ExerciseRunTests.StartExercise());
            int[] input = vpp.data.Get(Channel.Input);
            int[] state = vpp.data.Get(Channel.Vehicle);
            Assert.Equal(0, state[VehicleData.EngineWorking]);

            Tap(KeyCode.K);
            Tap(KeyCode.T);
            Assert.Equal(1, state[VehicleData.EngineWorking]);
            Assert.Equal(0, input[InputData.Key]);

            Press(KeyCode.C);
            Tap(KeyCode.E);
            Press(KeyCode.UpArrow);
            Press(KeyCode.LeftArrow);
            Assert.Equal(1, state[VehicleData.GearboxGear]);
            Assert.Equal(10000, input[InputData.Throttle]);
            Assert.Equal(-10000, input[InputData.Steer]);
            Assert.Equal(10000, input[InputData.Clutch]);
            Assert.Equal((0f, Vector3.forward), (vpp.speed, vpp.transform.forward));

            Press(KeyCode.C, false);
            Player.Run(60);
            float speed = vpp.speed;
            Player.Run(120);
            Assert.True(vpp.speed > speed && speed > 0f, $"{speed} then {vpp.speed} m/s");
            Assert.True(vpp.wheelState[0].wheelCol.steerAngle < 0f && vpp.wheelState[2].wheelCol.steerAngle == 0f);
            Assert.InRange(vpp.transform.rotation.eulerAngles.y, 270f, 359f);

            Press(KeyCode.UpArrow, false);
            Press(KeyCode.C);
            (speed, float heading) = (vpp.speed, vpp.transform.eulerAngles.y);
            Player.Run(60);
            Assert.True(vpp.speed <= speed + 1e-3f && Mathf.DeltaAngle(heading, vpp.transform.eulerAngles.y) < -1f, $"{speed} then {vpp.speed} m/s, {heading} then {vpp.transform.eulerAngles.y}");
            float reading = vpp.transform.root.GetComponentInChildren<VehicleDynamics.Sensor.SensorController>().SpeedInKmPerHour / 3.6f;
            Assert.True(Mathf.Abs(reading - vpp.speed) < vpp.speed / 10f, $"{reading} read at {vpp.speed} m/s");
            Press(KeyCode.DownArrow);
            Press(KeyCode.Space);
            Assert.Equal(0, input[InputData.Throttle]);
            Assert.Equal(10000, input[InputData.Brake]);
            Assert.Equal(10000, input[InputData.Handbrake]);
            Player.Run(120);
            Vector3 stopped = vpp.transform.position;
            Player.Run(60);
            Assert.Equal((0f, stopped), (vpp.speed, vpp.transform.position));

            Assert.True(vpp.antiLock.enabled);
            Tap(KeyCode.Alpha3);
            Assert.False(vpp.antiLock.enabled);
            foreach (KeyCode key in new[] { KeyCode.C, KeyCode.LeftArrow, KeyCode.DownArrow, KeyCode.Space }) Input.SetKey(key, false);
        }

        // Job: every vehicle of the database drives. Begun behind the licence check and spawned, it has the TransformSync
        // the vehicle service sends the PI to mirror it, the README's keys start its engine and engage first gear, the
        // left blinker sounds, the wipers sound from a tap of 8 (the keyboard latches it) to the next, the instructor's
        // breakdown button (199) breaks it and 198 repairs it (thrown on the board's controller, whose map is the Net
        // controller's), and 30 seconds of the exercise log no exception.
        [Theory]
        [InlineData("RIGID_TRUCK")]
        [InlineData("URBAN_BUS")]
        [InlineData("MERCEDES_ACTROS_TRAILER")]
        [InlineData("SNOWPLOW_WEDGE")]
        [InlineData("TANKER_TRUCK")]
        public void EveryVehicleDrivesWithNoException(string vehicleType)
        {
            var exceptions = new List<string>();
            void Listen(string text, string stack, LogType type)
            {
                if (type == LogType.Exception || text.Contains("Exception")) exceptions.Add(text + "\n" + stack);
            }
            try
            {
                DiContainer scene = ExerciseRunTests.StartExercise(vehicleType, booted: _ => Application.logMessageReceived += Listen);
                VPVehicleController vpp = SpawnTruck(scene);
                IUserVehicle vehicle = scene.Resolve<IVehicleService>().MainVehicle;
                int[] state = vpp.data.Get(Channel.Vehicle);
                Assert.NotEmpty(vehicle.GetComponentsInVehicle<TransformSync>());

                Tap(KeyCode.K);
                Tap(KeyCode.T);
                Press(KeyCode.C);
                Tap(KeyCode.E);
                Press(KeyCode.UpArrow);
                Assert.Equal(1, state[VehicleData.EngineWorking]);
                Assert.Equal(1, state[VehicleData.GearboxGear]);
                if (vehicleType == "MERCEDES_ACTROS_TRAILER")
                {
                    // Driven off and turned with the keys, the tractor pulls its semitrailer, whose kingpin stays on the
                    // tractor's hitch behind its cab; the semitrailer turns after it, less far, rolling on its own wheels at its speed.
                    // The engine's push moves both masses (the rigid truck alone gains push / its mass). The fifth wheel broken,
                    // the tractor drives away from its semitrailer (the respawn, below, couples it again on the hitch,
                    // where it follows the tractor).
                    var coupling = scene.Resolve<IVehicleService>().Trailers[0].Transform.GetComponent<ConfigurableJoint>();
                    Transform trailer = coupling.transform, tractor = coupling.connectedBody.transform;
                    float start = trailer.position.z;
                    Assert.Equal(-6f, tractor.InverseTransformPoint(trailer.position).z, 3);
                    Press(KeyCode.C, false);
                    Player.Run(60);
                    float speed = vpp.speed;
                    Player.Run(60);
                    float push = state[VehicleData.EngineTorque] / 1000f * vpp.gearbox.forwardGearRatios[0] * vpp.differential.gearRatio / vpp.wheelRadius;
                    Assert.Equal(push / (vpp.cachedRigidbody.mass + coupling.GetComponent<Rigidbody>().mass), vpp.speed - speed, 0.01f);
                    Player.Run(120);
                    Press(KeyCode.LeftArrow);
                    Player.Run(90);
                    float tractorTurn = Mathf.DeltaAngle(0f, tractor.eulerAngles.y), trailerTurn = Mathf.DeltaAngle(0f, trailer.eulerAngles.y);
                    Assert.True(tractorTurn < trailerTurn && trailerTurn < -1f && trailer.position.z > start + 2f, $"{tractorTurn}, {trailerTurn}, {trailer.position}");
                    Assert.Equal(0f, Vector3.Distance(trailer.TransformPoint(coupling.anchor), tractor.TransformPoint(coupling.connectedAnchor)), 3);
                    var trailerVpp = trailer.GetComponent<VPVehicleController>();
                    Assert.True(trailerVpp.speed > 1f && trailerVpp.wheelState[0].wheelCol.transform.IsChildOf(trailer), $"{trailerVpp.speed} m/s");
                    Input.SetKey(KeyCode.LeftArrow, false);
                    Press(KeyCode.C);
                    Press(KeyCode.DownArrow);
                    (speed, float time) = (vpp.speed, Time.time);
                    Player.Run(10);
                    float braking = 0f;
                    foreach (VehicleBase.WheelState w in vpp.wheelState) braking += w.brakeTorque;
                    Assert.True(trailerVpp.data.Get(Channel.Input)[InputData.Brake] > 0 && trailerVpp.wheelState[0].brakeTorque > 0f, "the semitrailer brakes");
                    Assert.True((speed - vpp.speed) / (Time.time - time) >= 0.8f * braking / vpp.wheelRadius / vpp.cachedRigidbody.mass, $"{speed} then {vpp.speed} m/s");
                    Press(KeyCode.DownArrow, false);
                    Press(KeyCode.C, false);
                    vehicle.BreakdownController.Break(Id.FifthWheelBroken);
                    Player.Run(240);
                    Assert.True(Vector3.Distance(trailer.TransformPoint(coupling.anchor), tractor.TransformPoint(coupling.connectedAnchor)) > 3f && vpp.speed > trailerVpp.speed + 1f, $"{vpp.speed}, {trailerVpp.speed} m/s");
                }
                Tap(KeyCode.Z);
                Player.Run(10);
                Assert.True(AkSoundEngine.IsPlaying("Indicadores_On", vehicle.Model3D));
                Tap(KeyCode.Alpha8);
                Assert.True(AkSoundEngine.IsPlaying("Wiper_Washer_On", vehicle.Model3D));
                Tap(KeyCode.Alpha8);
                Assert.False(AkSoundEngine.IsPlaying("Wiper_Washer_On", vehicle.Model3D));
                if (vehicleType == "MERCEDES_ACTROS_TRAILER")
                {
                    var coupling = scene.Resolve<IVehicleService>().Trailers[0].Transform.GetComponent<ConfigurableJoint>();
                    SpawnTruck(scene);
                    coupling.connectedBody.velocity = coupling.connectedBody.transform.forward * 5f;
                    Player.Run(30);
                    Assert.Equal(0f, Vector3.Distance(coupling.transform.TransformPoint(coupling.anchor), coupling.connectedBody.transform.TransformPoint(coupling.connectedAnchor)), 3);
                }

                var board = ProjectContext.Instance.Container.Resolve<FalseEventsControllerForRewired>();
                board.ThrowsAction(199);
                Player.Run(2);
                Assert.True(vehicle.BreakdownController.IsBrokenDown(Id.NoFuel));
                board.ThrowsAction(198);
                Player.Run(2);
                Assert.Empty(vehicle.BreakdownController.GetBrokendowns());

                Player.Run(60 * 30);
                Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
            }
            finally
            {
                Application.logMessageReceived -= Listen;
                Input.SetKey(KeyCode.UpArrow, false);
                Input.SetKey(KeyCode.C, false);
            }
        }
    }
}
