using Core.CullingSystem.Behaviours;
using Perception;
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

        // Rule: a restricted area respawns only the user vehicle's trigger collider (layer P_UserVehicle), neither its
        // solid body nor another car's trigger.
        [Fact]
        public void ARestrictedAreaRespawnsOnlyTheUserVehiclesTrigger()
        {
            StartTests.EmptyPlayer(); // an earlier exercise's restricted area and truck would be found too
            var area = new GameObject("Area");
            area.AddComponent<BoxCollider>().isTrigger = true;
            area.AddComponent<RigidBodyObservable>();
            area.AddComponent<MultiTag>().AddTag(Tags.RestrictedArea);
            var (spawner, calls) = Fake.Pair<IVehicleSpawnerService>();
            var manager = new RespawnManager(spawner, Fake.Of<IGUIService>());
            int user = LayerMask.NameToLayer("P_UserVehicle");
            GameObject Car(int layer, bool trigger)
            {
                var car = new GameObject("Car") { layer = layer };
                car.AddComponent<Rigidbody>();
                car.AddComponent<BoxCollider>().isTrigger = trigger;
                return car;
            }
            var cars = new[] { Car(user, false), Car(0, true) };
            Player.Run(2);
            Assert.DoesNotContain(calls.Calls, c => c.Name == "SpawnToTheNearestPoint");
            GameObject truck = Car(user, true);
            Player.Run(2);
            Assert.Single(calls.Calls, c => c.Name == "SpawnToTheNearestPoint");
            manager.Finalize();
            foreach (GameObject go in new[] { area, truck, cars[0], cars[1] }) Object.DestroyImmediate(go);
        }

        // Rule: a stateful prop made of parts (no body of its own) puts each part back and joins again a part whose
        // fixed joint broke, to the same body with the same break force.
        [Fact]
        public void AComposedPropRespawnsItsPartsAndTheirBrokenJoints()
        {
            var prop = new GameObject("Fence");
            var post = new GameObject("Post").AddComponent<Rigidbody>();
            var board = new GameObject("Board").AddComponent<Rigidbody>();
            post.transform.SetParent(prop.transform, false);
            board.transform.SetParent(prop.transform, false);
            board.transform.localPosition = new Vector3(1, 0, 0);
            var joint = board.gameObject.AddComponent<FixedJoint>();
            (joint.connectedBody, joint.breakForce) = (post, 500f);
            var descriptor = prop.AddComponent<StatefulGODescriptor>();

            Object.DestroyImmediate(joint);
            board.transform.localPosition = new Vector3(4, 0, 2);
            descriptor.Respawn();
            Assert.Equal(new Vector3(1, 0, 0), board.transform.localPosition);
            Assert.Equal((post, 500f), (board.GetComponent<FixedJoint>().connectedBody, board.GetComponent<FixedJoint>().breakForce));
            Object.DestroyImmediate(prop);
        }

        // Rule: a stateful prop with a body of its own, placed under a parent that is not at the origin, respawns where it stood.
        [Fact]
        public void APropUnderAnOffsetParentRespawnsWhereItStood()
        {
            var props = new GameObject("Props");
            props.transform.position = new Vector3(10, 0, 0);
            var barrier = new GameObject("Barrier");
            barrier.AddComponent<Rigidbody>();
            barrier.transform.SetParent(props.transform, false);
            barrier.transform.localPosition = new Vector3(4, 0, 10);
            var descriptor = barrier.AddComponent<StatefulGODescriptor>();

            barrier.transform.position = new Vector3(30, 0, 5);
            descriptor.Respawn();
            Assert.Equal(new Vector3(14, 0, 10), barrier.transform.position);
            Object.DestroyImmediate(props);
        }
    }
}
