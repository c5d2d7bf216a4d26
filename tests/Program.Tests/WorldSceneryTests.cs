using System.Linq;
using Core.CullingSystem.Behaviours;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Signals;
using UnityEngine;
using UnityEngine.StandIn;
using VehicleDynamics;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class WorldSceneryTests
    {
        // Job (the scenery's objects in the exercise): the culling hides the scenery's reflection probe while the main
        // camera is beyond its distance (Cameras/Culling; the test moves the camera, as the camera's FSM, an engine
        // asset, would) and shows it again within; a moved stateful prop is put back by the respawn; the truck
        // entering a restricted area gets the respawn popup and is respawned at the nearest spawn point.
        [Fact]
        public void CullingStatefulPropsAndRestrictedAreasWorkOnTheScenery()
        {
            DiContainer scene = ExerciseRunTests.StartExercise();
            Transform spawnPoint = scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform;
            var spawner = scene.Resolve<IVehicleSpawnerService>();
            var truck = scene.Resolve<IVehicleService>();
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(spawnPoint);
            Player.Run(60);
            var probe = Object.FindObjectOfType<ReflectionProbeCullingBehaviour>();
            Assert.True(probe.GetComponent<ReflectionProbe>().enabled);

            Transform camera = scene.Resolve<IAWSCameraService>().MainCamera.transform;
            camera.position = new Vector3(0, 0, 300);
            Player.Run(2);
            Assert.False(probe.GetComponent<ReflectionProbe>().enabled);
            camera.position = Vector3.zero;
            Player.Run(60);
            Assert.True(probe.GetComponent<ReflectionProbe>().enabled);

            Transform barrier = GameObject.Find("Barrier1").transform;
            Vector3 placed = barrier.position;
            barrier.position += new Vector3(3, 0, 5);
            spawner.RequestSpawnAt(GameObject.Find("RestrictedArea1").transform.position, Quaternion.identity);
            Player.Run(60);
            Assert.Equal(placed, barrier.position);
            Assert.Equal(spawnPoint.position, truck.MainVehicle.Transform.position);
            Assert.Contains(Object.FindObjectsOfType<SimplePopup>(), popup => popup.titleLabel.text == "Vehículo recolocado");
        }
    }
}
