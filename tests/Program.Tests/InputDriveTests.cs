using TellaDor.Services;
using TellaDor.Signals;
using UnityEngine;
using UnityEngine.StandIn;
using VehicleDynamics;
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
        // arrow turns its front wheels and its heading, and the brakes stop it where it stays.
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
    }
}
