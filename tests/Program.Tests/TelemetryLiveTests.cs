using System;
using System.Collections.Generic;
using System.Reflection;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class TelemetryLiveTests
    {
        // One station's message service on a session where the host relays what it was told to relay
        // (RegisterServerBroadcastOthers) to the other stations' handlers of that message type.
        public class Station : DispatchProxy
        {
            public List<(Station, NetMessageType, Delegate)> Handlers;
            public HashSet<NetMessageType> Relayed;

            public static INetworkMessageService Join(INetworkMessageService other)
            {
                var service = Create<INetworkMessageService, Station>();
                var station = (Station)(object)service;
                station.Handlers = other == null ? new List<(Station, NetMessageType, Delegate)>() : ((Station)(object)other).Handlers;
                station.Relayed = other == null ? new HashSet<NetMessageType>() : ((Station)(object)other).Relayed;
                return service;
            }

            protected override object Invoke(MethodInfo method, object[] args)
            {
                switch (method.Name)
                {
                    case "RegisterClientMessageHandler":
                        Handlers.Add((this, (NetMessageType)args[0], (Delegate)args[1]));
                        return NetworkMessageID.Create();
                    case "RegisterServerBroadcastOthers":
                        Relayed.Add((NetMessageType)args[0]);
                        return null;
                    case "ClientSendMessageToServer":
                        var type = (NetMessageType)args[0];
                        if (Relayed.Contains(type))
                            foreach (var (station, handled, callback) in Handlers.ToArray())
                                if (station != this && handled == type) callback.DynamicInvoke(args.Length > 1 ? args[1] : new EmptyNetMessage());
                        return null;
                }
                return null;
            }
        }

        // Job (live telemetry to the instructor station): once the PI asks for telemetry, the simulator sends the
        // values of its data bus every 0.3 s and the PI reads the latest of each; what was not sent reads as absent.
        [Fact]
        public void InstructorStationReceivesTheSimulatorsTelemetryOnRequest()
        {
            var bus = StatisticsStrategyTests.DataBus();
            bus.Write(DataBusKey.Velocity, 50f);
            var coroutines = new GameObject("CoroutineService").AddComponent<CoroutineService>();
            INetworkMessageService simulatorSide = Station.Join(null), instructorSide = Station.Join(simulatorSide);

            var simulator = new NetTelemetryManager();
            simulator.InitSendMode(Fake.Of<INetworkService>(), simulatorSide, coroutines,
                new[] { new TelemetryData(bus, DataBusKey.Velocity, "Speed", typeof(float)) });
            var instructor = new NetTelemetryManager();
            instructor.InitReceiveMode(instructorSide);
            Player.Frame();
            Assert.Equal(50f, instructor.GetValue(TelemetryId.Velocity));

            bus.Write(DataBusKey.Velocity, 80f);
            for (int i = 0; i < 0.35f / Player.FrameTime; i++) Player.Frame();
            Assert.Equal(80f, instructor.GetValue(TelemetryId.Velocity));
            Assert.False(instructor.TryGetValue(TelemetryId.GearShift, out _));

            simulator.Close();
            UnityEngine.Object.Destroy(coroutines.gameObject);
        }
    }
}
