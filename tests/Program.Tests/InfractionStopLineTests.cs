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
        // A stand-in for one of the vehicle's interfaces: members answer what the test set, events can be raised.
        public class Fake : DispatchProxy
        {
            public readonly Dictionary<string, Func<object>> Answers = new Dictionary<string, Func<object>>();
            private readonly Dictionary<string, Delegate> events = new Dictionary<string, Delegate>();

            public static (T, Fake) Of<T>() where T : class
            {
                T proxy = Create<T, Fake>();
                return (proxy, (Fake)(object)proxy);
            }

            public void Raise(string name, params object[] args) => events.GetValueOrDefault(name)?.DynamicInvoke(args);

            protected override object Invoke(MethodInfo method, object[] args)
            {
                string name = method.Name;
                if (name.StartsWith("add_")) { events[name.Substring(4)] = Delegate.Combine(events.GetValueOrDefault(name.Substring(4)), (Delegate)args[0]); return null; }
                if (name.StartsWith("remove_")) { events[name.Substring(7)] = Delegate.Remove(events.GetValueOrDefault(name.Substring(7)), (Delegate)args[0]); return null; }
                if (Answers.TryGetValue(name.StartsWith("get_") ? name.Substring(4) : name, out Func<object> answer)) return answer();
                return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
            }
        }

        private float speed;
        private Fake perception;

        // The rule as the infractions prefab holds it, injected with a vehicle whose speed and perception the test drives.
        private StopTriggerInfraction StopLineRule()
        {
            var (rigidbody, rb) = Fake.Of<IVehicleRigidbody>();
            rb.Answers["SpeedInMeterPerSecond"] = () => speed;
            var (dynamics, dyn) = Fake.Of<IVehicle>();
            dyn.Answers["VehicleRigidbody"] = () => rigidbody;
            var (sensors, p) = Fake.Of<IVehiclePerceptionController>();
            perception = p;
            var (vehicle, v) = Fake.Of<IUserVehicle>();
            v.Answers["Dynamics"] = () => dynamics;
            v.Answers["PerceptionController"] = () => sensors;
            var (vehicles, vs) = Fake.Of<IVehicleService>();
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
