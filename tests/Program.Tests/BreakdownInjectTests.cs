using System.Collections.Concurrent;
using TellaDor.Services;
using TellaDor.Signals;
using TellaDor.Vehicles;
using UnityEngine;
using UnityEngine.StandIn;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class BreakdownInjectTests
    {
        // Job (breakdowns by the instructor): the instructor's panel button for the fuel breakdown (action 199) crosses to
        // the simulator, whose truck's breakdown input (CommonInput) breaks the fuel supply; the respawn repairs it.
        [Fact]
        public void TheInstructorsBreakdownReachesTheTruckAndTheRespawnRepairsIt()
        {
            DiContainer scene = ExerciseRunTests.StartExercise();
            var answers = new BlockingCollection<string>();
            var pi = NetInstructorProcess.Start(answers);
            try
            {
                Assert.Equal("ready True RIGID_TRUCK", NetInstructorProcess.Wait(answers));
                var spawn = scene.Resolve<SpawnRequestedSignalByTransform>();
                var at = scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform;
                spawn.Fire(at);
                Player.Run(60);
                IUserVehicle truck = scene.Resolve<IVehicleService>().MainVehicle;
                pi.StandardInput.WriteLine("press 199");
                for (int i = 0; i < 600 && !truck.BreakdownController.IsBrokenDown(Id.NoFuel); i++) NetInstructorProcess.Wait(answers, 1);
                Player.Run(2); // the Net controller lets the press go in its next frame
                Assert.True(truck.BreakdownController.IsBrokenDown(Id.NoFuel));
                Assert.Equal(0f, truck.Dynamics.GetInteriorComponent<IFuelTank>().FillRate);

                spawn.Fire(at);
                Player.Run(120);
                Assert.Empty(truck.BreakdownController.GetBrokendowns());
            }
            finally
            {
                pi.StandardInput.WriteLine("quit");
                pi.WaitForExit(10000);
            }
        }

        // Job (breakdowns by a collision): a hard impact (50 km/h or more) against a wall breaks the truck's windshield;
        // a soft one, or a hard one on the ground, does not. The stand-in simulates no contacts: the test gives the truck
        // the contact message Unity's physics would.
        [Fact]
        public void AHardCollisionBreaksTheWindshield()
        {
            DiContainer scene = ExerciseRunTests.StartExercise();
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform);
            Player.Run(60);
            IUserVehicle truck = scene.Resolve<IVehicleService>().MainVehicle;
            VehiclePhysics.VehicleBase body = truck.Dynamics.VehicleBase;
            Collider wall = new GameObject("Wall").AddComponent<BoxCollider>();
            Collider ground = new GameObject("Road") { layer = LayerMask.NameToLayer("P_Ground") }.AddComponent<BoxCollider>();
            void Hit(Collider other, float kmh) =>
                body.OnCollisionEnter(new Collision(other, new ContactPoint[0], Vector3.zero, body.cachedTransform.forward * (kmh / 3.6f)));

            Hit(wall, 30f);
            Hit(ground, 80f);
            Assert.False(truck.BreakdownController.IsBrokenDown(Id.GlassBroken));
            Hit(wall, 60f);
            Assert.True(truck.BreakdownController.IsBrokenDown(Id.GlassBroken));
            Object.Destroy(wall.gameObject);
            Object.Destroy(ground.gameObject);
        }
    }
}
