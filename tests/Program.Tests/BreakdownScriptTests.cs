using System.Diagnostics;
using System.Threading;
using MojoSharp.Compilator;
using MojoSharp.Machine;
using TellaDor.Services;
using TellaDor.Signals;
using TellaDor.Vehicles;
using UnityEngine.StandIn;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class BreakdownScriptTests
    {
        // Job (breakdowns in the exercise): the exercise's script breaks the fuel supply (MojoSharp's Breakdown.Break,
        // run by the scene's MojoManager), which empties the truck's tank; the respawn repairs every breakdown and the
        // tank is full again.
        [Fact]
        public void AScriptedBreakdownChangesTheTruckAndTheRespawnRepairsIt()
        {
            DiContainer scene = ExerciseRunTests.StartExercise();
            var spawn = scene.Resolve<SpawnRequestedSignalByTransform>();
            var at = scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform;
            spawn.Fire(at);
            Player.Run(60);
            IUserVehicle truck = scene.Resolve<IVehicleService>().MainVehicle;
            IFuelTank tank = truck.Dynamics.GetInteriorComponent<IFuelTank>();
            float full = tank.FillRate;

            var vm = new VirtualMachine();
            vm.Inject(scene);
            vm.Run(new Compiler().Compile("Breakdown.Break(\"NoFuel\")"));
            var clock = Stopwatch.StartNew();
            while (!truck.BreakdownController.IsBrokenDown(Id.NoFuel) && clock.Elapsed.TotalSeconds < 5) { Thread.Sleep(10); Player.Run(1); }
            vm.Destroy();
            Assert.True(truck.BreakdownController.IsBrokenDown(Id.NoFuel));
            Assert.Equal(0f, tank.FillRate);

            spawn.Fire(at);
            Player.Run(120);
            Assert.Empty(truck.BreakdownController.GetBrokendowns());
            Assert.Equal(full, tank.FillRate);
        }
    }
}
