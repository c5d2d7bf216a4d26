using AwesomeTechnologies.VegetationStudio;
using TellaDor.Services;
using TellaDor.Signals;
using UnityEngine;
using UnityEngine.StandIn;
using VehicleDynamics;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class PerfExerciseWindowsTests
    {
        // Job (performance debugger, the exercise's windows): in the loaded exercise F12's menu opens the user-vehicle,
        // dynamics, vegetation and traffic windows, and the user's clicks apply: the vehicle respawns where typed, the
        // engine takes the typed max RPM, the vegetation its tree distance, the factory's Golf enters lane 1 at its start
        // and an accident is placed on the lane ahead of the vehicle.
        [Fact]
        public void ExerciseWindowsApplyTheUsersChangesToTheVehicleAndTheWorld()
        {
            DiContainer scene = ExerciseRunTests.StartExercise();
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform);
            Player.Run(60);
            Input.SetKey(KeyCode.F12, true);
            Player.Run(1);
            Input.SetKey(KeyCode.F12, false);
            foreach (string window in new[] { "UserVehicle", "SelrozoDynamic", "Vegetation", "Traffic" })
                GUIUser.Click(window, "Performance Debugger");
            Player.Run(1);
            foreach (string coordinate in new[] { "3", "0", "7" }) // the X, Y and Z fields follow the position's labels
                GUIUser.TypeText("Z:", coordinate, "UserVehicleWindow");
            GUIUser.Click("Respawn", "UserVehicleWindow");
            GUIUser.TypeText("Engine Max RPM", "2500", "SelrozoDynamicsWindow");
            GUIUser.Slide("TreeDistance", 450f, "VegetationWindow");
            GUIUser.Click("Golf", "TrafficWindow");
            GUIUser.Click("Accident", "TrafficWindow");
            Player.Run(1);
            GUIUser.Click("Reload vegetation", "VegetationWindow");
            Player.Run(30);

            Assert.Equal(new Vector3(3, 0, 7), scene.Resolve<IVehicleService>().MainVehicle.Transform.position);
            Assert.Equal(2500f, Object.FindObjectOfType<VehiclePhysics.VPVehicleController>().engine.maxRpm);
            Assert.Equal(450f, VegetationStudioManager.Instance.VegetationSystemList[0].VegetationSettings.AdditionalTreeMeshDistance);
            Assert.Contains(Object.FindObjectsOfType<SMKTrafficAI>(true), car => car.transform.position == new Vector3(5, 0, 35)); // among the pooled cars
            Assert.Equal(new Vector3(0, 0, 20), GameObject.Find("Crash(Clone)").transform.position);
        }
    }
}
