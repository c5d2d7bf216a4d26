using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.StandIn;
using VehicleDynamics;
using Xunit;
using Zenject;
using static Program.Tests.InputDriveTests;

namespace Program.Tests
{
    public class BusOutputTests
    {
        // What reaches the output service, passed on to it.
        public class Received : DispatchProxy
        {
            public IOutputService Target;
            public readonly List<(string Name, object[] Args)> Calls = new List<(string, object[])>();

            protected override object Invoke(MethodInfo method, object[] args)
            {
                Calls.Add((method.Name, args));
                return method.Invoke(Target, args);
            }
        }

        // Job: with no Babel board the output is the fake one; the truck's force feedback is handed it and sends to it: the
        // feeling starts when the exercise has loaded, then every frame the wheel's torque, the platform's acceleration and
        // the vibration, the engine's once it runs.
        [Fact]
        public void OutputServiceReceivesWhatTheTruckSends()
        {
            Received received = null;
            DiContainer scene = ExerciseRunTests.StartExercise(booted: project =>
            {
                var tap = DispatchProxy.Create<IOutputService, Received>();
                received = (Received)(object)tap;
                received.Target = project.Resolve<IOutputService>();
                Assert.IsType<FakeOutputService>(received.Target);
                project.BindInstance(tap).WhenInjectedInto<BaseForcefeedbackHardwareConnection>();
            });
            SpawnTruck(scene);
            Assert.Contains(received.Calls, call => call.Name == "StartFeelingOutput");
            Assert.Equal(0f, received.Calls.Last(call => call.Name == "RumbleOnSmoothTerrain").Args[0]);

            Tap(KeyCode.K);
            Tap(KeyCode.T);
            received.Calls.Clear();
            Player.Run(60);
            Assert.Equal(60, received.Calls.Count(call => call.Name == "SetPlatformAcceleration"));
            Assert.Equal(60, received.Calls.Count(call => call.Name == "UpdateSelfAligningTorque"));
            Assert.True((float)received.Calls.Last(call => call.Name == "RumbleOnSmoothTerrain").Args[0] > 0f);
        }
    }
}
