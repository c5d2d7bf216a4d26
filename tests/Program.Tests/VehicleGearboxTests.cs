using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using VehicleDynamics;
using VehiclePhysics;
using Xunit;
using Lever = VehicleDynamics.GearboxStateMachine.Event;

namespace Program.Tests
{
    // Motorcycle riding: Motorcycle builds a GearboxStateMachine over its GearboxController; SimpleGearInput
    // turns the gear lever (full/half up or down) into its events and the machine selects the gear on the vehicle's
    // data bus: 1 down, neutral half a step between 1 and 2, then 2 to 5 up.
    public class VehicleGearboxTests
    {
        [Fact]
        public void GearLeverWalksTheMotorcyclePatternOnTheVehicle()
        {
            var vehicle = new GameObject("Motorcycle").AddComponent<VPVehicleController>();
            try
            {
                var gearbox = new GearboxController();
                gearbox.SetVehiclePhysics(vehicle);
                var lever = new GearboxStateMachine(gearbox);
                var gears = new List<int>();
                Player.Run(1);

                foreach (var move in new[] { Lever.FullDown, Lever.FullUp, Lever.FullUp, Lever.MiddleUp, Lever.FullDown,
                             Lever.MiddleDown, Lever.MiddleUp, Lever.FullDown, Lever.FullDown, Lever.MiddleUp })
                {
                    lever.NextGear(move);
                    Player.Run(2); // at least one physics step
                    gears.Add(gearbox.Gear());
                }

                Assert.Equal(new[] { 1, 2, 3, 3, 2, 0, 0, 1, 1, 0 }, gears);
                Assert.Equal(0, lever.GetCurrentGear());
                Assert.True(gearbox.IsManual());
            }
            finally
            {
                Object.DestroyImmediate(vehicle.gameObject);
            }
        }

        // A blocked gearbox (TransmissionBroken, dumper/loader while the body works) refuses gear requests; the
        // automatic lever (GearInput, BulldozerInput) steps through P-R-N-D and stops at both ends.
        [Fact]
        public void BlockedGearboxRefusesShiftsAndTheAutomaticLeverStopsAtPAndD()
        {
            var vehicle = new GameObject("Truck").AddComponent<VPVehicleController>();
            vehicle.gearbox.type = Gearbox.Type.Automatic;
            try
            {
                var gearbox = new GearboxController();
                gearbox.SetVehiclePhysics(vehicle);
                var modes = new List<Gearbox.AutomaticGear>();
                gearbox.SetAutomaticMode((int)Gearbox.AutomaticGear.N);
                Player.Run(2);
                gearbox.SetBlocked(true);
                Assert.False(gearbox.SetManualGear(2));
                gearbox.SetAutomaticMode((int)Gearbox.AutomaticGear.D);
                Player.Run(2);
                modes.Add(gearbox.GetAutomaticMode());
                gearbox.SetBlocked(false);
                foreach (var shift in new[] { -1, -1, -1, 1, 1, 1, 1 })
                {
                    gearbox.ShiftAutomaticMode(shift);
                    Player.Run(2);
                    modes.Add(gearbox.GetAutomaticMode());
                }

                Assert.Equal("N R P P R N D D", string.Join(" ", modes));
                Assert.True(gearbox.IsAutomatic());
            }
            finally
            {
                Object.DestroyImmediate(vehicle.gameObject);
            }
        }
    }
}
