using System;
using System.Collections.Generic;
using System.Reflection;
using Perception;
using TellaDor.Services.Infraction;
using TellaDor.Vehicles;
using UnityEngine;
using UnityEngine.StandIn;
using VehicleDynamics;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class InfractionStopLineTests
    {
        private float speed;
        private Fake perception;

        // The rule as the infractions prefab holds it, injected with a vehicle whose speed and perception the test drives.
        private StopTriggerInfraction StopLineRule()
        {
            var (rigidbody, rb) = Fake.Pair<IVehicleRigidbody>();
            rb.Answers["SpeedInMeterPerSecond"] = () => speed;
            var (dynamics, dyn) = Fake.Pair<IVehicle>();
            dyn.Answers["VehicleRigidbody"] = () => rigidbody;
            var (sensors, p) = Fake.Pair<IVehiclePerceptionController>();
            perception = p;
            var (vehicle, v) = Fake.Pair<IUserVehicle>();
            v.Answers["Dynamics"] = () => dynamics;
            v.Answers["PerceptionController"] = () => sensors;
            var (vehicles, vs) = Fake.Pair<IVehicleService>();
            vs.Answers["MainVehicle"] = () => vehicle;

            var rule = new GameObject("StopTriggerInfraction").AddComponent<StopTriggerInfraction>();
            var container = new DiContainer();
            container.BindInstance(vehicles);
            container.Inject(rule);
            rule.Init();
            return rule;
        }

        private void Cross(float stoppedSeconds)
        {
            perception.Raise("OnStopTriggerEnterFromRightAngle");
            speed = 0f;
            for (float t = 0; t < stoppedSeconds; t += Player.FrameTime) Player.Frame();
            speed = 8f;
            Player.Frame();
            perception.Raise("OnStopTriggerExit");
        }

        // Job (the rule "not stopped at the stop line"): a vehicle that crosses a stop line without standing still
        // for a second there commits the infraction; one that stands still for a second does not.
        [Fact]
        public void CrossingAStopLineWithoutStoppingASecondIsAnInfraction()
        {
            var rule = StopLineRule();
            int reported = 0;
            rule.OnInfraction += _ => reported++;

            Cross(0f);
            Assert.Equal(1, reported);

            Cross(1.2f);
            Assert.Equal(1, reported);

            Cross(0.5f);
            Assert.Equal(2, rule.EventCount);
        }
    }
}
