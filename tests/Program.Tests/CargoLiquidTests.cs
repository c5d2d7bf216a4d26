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
    public class CargoLiquidTests
    {
        // The tanker truck of an exercise with half a load of low viscosity: the body carries the liquid's mass; when the
        // truck sets off at 15 m/s the liquid surges back, less far once it is made viscous; driven off with the keys, it
        // speeds up as the engine's push moves its whole mass, the load counted once; respawned at 10 km/h, it stays where
        // it is put.
        [Fact]
        public void TankerLoadWeighsAndSloshesLessWhenViscous()
        {
            DiContainer scene = ExerciseRunTests.StartExercise("TANKER_TRUCK", project =>
            {
                var parameters = project.Resolve<IContextService>().OriginalExerciseParameteres;
                parameters["WEIGHT_CHARGE"] = "0.5";
                parameters["CHARGE_VISCOSITY"] = "LOW";
            });
            var vehicles = scene.Resolve<IVehicleService>();
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform);
            Player.Run(180);

            ICargo cargo = vehicles.MainVehicle.Dynamics.GetInteriorComponent<ICargo>();
            Rigidbody body = vehicles.MainVehicle.Dynamics.VehicleBase.cachedRigidbody;
            var liquid = ((Component)cargo).GetComponent<VPLiquidCargo>();
            Assert.Equal(Cargo.Type.Liquid, cargo.Type);
            Assert.Equal(10000f, cargo.LoadWeight, 1f);
            Assert.Equal(cargo.Tare + 10000f, body.mass, 1f);
            Vector3 placed = body.position;

            float SetOff()
            {
                body.velocity = body.transform.forward * 15f;
                Player.Run(20);
                float surge = -liquid.liquidOffset.z;
                body.velocity = Vector3.zero;
                Player.Run(600);
                return surge;
            }
            float low = SetOff();
            cargo.SetViscosity(Cargo.ViscosityMode.High);
            float high = SetOff();
            Assert.True(high > 0f && low > high, $"low {low}, high {high}");

            var vpp = (VPVehicleController)vehicles.MainVehicle.Dynamics.VehicleBase;
            InputDriveTests.DriveOff();
            Player.Run(180);
            float speed = vpp.speed;
            Player.Run(60);
            Input.SetKey(KeyCode.UpArrow, false);
            float push = vpp.data.Get(Channel.Vehicle)[VehicleData.EngineTorque] / 1000f * vpp.gearbox.forwardGearRatios[0] * vpp.differential.gearRatio / vpp.wheelRadius;
            Assert.Equal(push / body.mass, vpp.speed - speed, 0.02f); // the surging liquid gives or takes a little

            body.velocity = body.transform.forward * 10f / 3.6f;
            Player.Run(60);
            scene.Resolve<SpawnRequestedSignalByTransform>().Fire(scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform);
            Player.Run(300);
            Assert.Equal((0f, placed), (vpp.speed, body.position));
        }
    }
}
