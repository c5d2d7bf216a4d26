using System;
using System.Collections.Generic;
using System.Reflection;
using Perception;
using Perception.Awareness;
using Perception.Sensor;
using Perception.Stimulus;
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

        // Rule: the stop line tells the rule of a vehicle entering it from its own side, facing its way; a vehicle
        // driving through it the other way is not entering it "from the right angle".
        [Fact]
        public void OnlyAnEntryFromTheStopLinesSideCounts()
        {
            var line = new GameObject("StopLine") { tag = "StopTrigger" };
            Transform car = new GameObject("Car").transform;
            var (eyes, e) = Fake.Pair<IAwareness>();
            e.Answers["Position"] = () => car.position;
            e.Answers["Forward"] = () => car.forward;
            var stimulus = new SightStimulus(line.transform, eyes);
            var sensor = new StopTriggerSensor();
            sensor.Init(new[] { stimulus });
            int entries = 0;
            sensor.onStopTriggerEnterFromRightAngle += () => entries++;

            foreach (float side in new[] { -1f, 1f })
            {
                car.SetPositionAndRotation(new Vector3(0, 0, 1.5f * side), Quaternion.LookRotation(Vector3.back * side));
                stimulus.Update();
                sensor.Update();
                car.position = new Vector3(0, 0, 20f * side);
                stimulus.Update();
                sensor.Update();
            }

            Assert.Equal(1, entries);
            UnityEngine.Object.DestroyImmediate(line);
            UnityEngine.Object.DestroyImmediate(car.gameObject);
        }
    }
}
