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

        // The exercise behind the licence check with the truck spawned; its vehicle controller (VPP's).
        internal static VPVehicleController SpawnTruck(DiContainer scene)
        {
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform);
            Player.Run(120);
            return (VPVehicleController)((Vehicle)scene.Resolve<IVehicleService>().MainVehicle.Dynamics).VehicleBase;
        }

        // Job: keys on the keyboard reach the truck's input modules through the input service and its filters; the
        // ignition starts the engine, the gearbox engages first gear, the brakes and the ABS switch act, and the vehicle
        // controller holds the pedals, steering and gear.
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

            Press(KeyCode.UpArrow, false);
            Press(KeyCode.DownArrow);
            Press(KeyCode.Space);
            Assert.Equal(0, input[InputData.Throttle]);
            Assert.Equal(10000, input[InputData.Brake]);
            Assert.Equal(10000, input[InputData.Handbrake]);

            Assert.True(vpp.antiLock.enabled);
            Tap(KeyCode.Alpha3);
            Assert.False(vpp.antiLock.enabled);
            foreach (KeyCode key in new[] { KeyCode.C, KeyCode.LeftArrow, KeyCode.DownArrow, KeyCode.Space }) Input.SetKey(key, false);
        }
    }
}
