using System;
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.StandIn;
using VehicleDynamics.Breakdown;
using Xunit;
using Zenject;

namespace Program.Tests
{
    // Job (simulator <-> instructor station): a message one station sends through its NetworkMessageService crosses
    // the UNet stand-in as bytes (Serialize on sending, Deserialize on arrival, twice when the host relays it) and
    // reaches the other station's handler with the data the sender put in it.
    public class NetworkMessagesTests : IDisposable
    {
        private readonly GameObject pump;
        private readonly NetworkClient simulatorClient = new NetworkClient(), instructorClient = new NetworkClient();
        private readonly NetworkMessageService simulator, instructor;

        public NetworkMessagesTests()
        {
            StartTests.EmptyPlayer(); // an earlier test's scene (its traffic lights' sync) would send on this server too
            pump = new GameObject("NetworkManager");
            pump.AddComponent<NetworkManager>();
            NetworkServer.Listen(0);
            simulator = Station(simulatorClient);
            instructor = Station(instructorClient);
            Player.Frame();
        }

        public void Dispose()
        {
            simulatorClient.Shutdown();
            instructorClient.Shutdown();
            NetworkServer.Shutdown();
            foreach (var go in new[] { pump, simulator.gameObject, instructor.gameObject })
                UnityEngine.Object.DestroyImmediate(go);
        }

        private static NetworkMessageService Station(NetworkClient client)
        {
            client.Connect("localhost", NetworkServer.listenPort);
            var (net, fake) = Fake.Pair<INetworkService>();
            fake.Returns["IsConnected"] = true;
            fake.Returns["get_Connection"] = client.connection;
            var container = new DiContainer();
            container.BindInstance(net);
            container.BindInstance(Fake.Of<IContextService>());
            container.BindInstance(Fake.Of<IGUIService>());
            var service = new GameObject("NetworkMessageService").AddComponent<NetworkMessageService>();
            container.Inject(service);
            return service;
        }

        // What the receiving station's handler gets when the sender sends a message the host relays to the others.
        private T Relay<T>(NetMessageType type, T message, bool fromInstructor = false) where T : BaseNetMessage, new()
        {
            T received = null;
            simulator.RegisterServerBroadcastOthers<T>(type);
            (fromInstructor ? simulator : instructor).RegisterClientMessageHandler<T>(type, m => received = (T)m);
            (fromInstructor ? instructor : simulator).ClientSendMessageToServer(type, message);
            Player.Frame();
            Player.Frame();
            return received;
        }

        // Live telemetry (NetTelemetryManager): values by telemetry id, the latest per id.
        [Fact]
        public void TelemetryArrivesAsValuesById()
        {
            var telemetry = new TelemetryNetMessage();
            telemetry.AddData(1, 42f);
            telemetry.AddData(2, 7.5f);
            telemetry.AddData(1, 43f);

            var data = Relay(NetMessageType.TELEMETRY, telemetry).GetData();

            Assert.Equal(new Dictionary<int, float> { [1] = 43f, [2] = 7.5f }, data);
        }

        // Instructor actions (HCOM_PI_Value -> NetControllerForRewired), passengers, session time, snow plow, and the
        // net ids of the vehicle's transform syncs, camera pivots, passengers' pieces and spawned objects.
        [Fact]
        public void NumbersAndNetIdsArriveAsSent()
        {
            Assert.Equal(12, Relay(NetMessageType.PI_EVENT, new PIEventNetMessage(12), fromInstructor: true).actionId);
            Assert.Equal(3, Relay(NetMessageType.BOARD_PASSENGERS, new IntNetMessage(3)).value);
            Assert.Equal(95.5f, Relay(NetMessageType.SESSIONTIME_RESPONSE, new FloatNetMessage(95.5f)).value);
            Assert.True(Relay(NetMessageType.SnowPlowChangeFloatingMode, new SingleBoolNetMessage(true)).value);
            Assert.Equal(50f, Relay(NetMessageType.PI_SPAWNDISTANCE, new CrossingSpawnDistanceNetMessage(50f)).distance);
            Assert.Equal(new NetworkInstanceId(300), Relay(NetMessageType.VEHICLE_CAMERA_PIVOTS, new NetIdentityNetMessage(new NetworkInstanceId(300))).instanceId);
            var syncs = new List<NetworkInstanceId> { new NetworkInstanceId(5), new NetworkInstanceId(70000) };
            Assert.Equal(syncs, Relay(NetMessageType.VEHICLE_TRANSFORM_SYNCS, new MultipleNetIdentityNetMessage(syncs)).instancesId);

            var passenger = new PiecesPassengerData { PassengerId = new NetworkInstanceId(9), Length = 2, status = true };
            passenger.PiecesPassengerId.AddRange(new[] { new NetworkInstanceId(10), new NetworkInstanceId(11) });
            var pieces = Relay(NetMessageType.PIECES_PASSENGERS_RESPONSE, new PiecesPassengersNetMessage(new List<PiecesPassengerData> { passenger }, 1));
            Assert.Equal(1, pieces.Length);
            var got = Assert.Single(pieces.PiecesPassengersNetIds);
            Assert.Equal((9u, 2, true), (got.PassengerId.Value, got.Length, got.status));
            Assert.Equal(passenger.PiecesPassengerId, got.PiecesPassengerId);

            var spawned = new GameObject("Spawned").AddComponent<NetworkIdentity>();
            NetworkServer.Spawn(spawned.gameObject);
            Assert.Same(spawned, Relay(NetMessageType.DESTROY_REQUEST, new DestroyRequestNetMessage(spawned)).identity);
            var response = Relay(NetMessageType.SPAWN_RESPONSE, new SpawnResponseNetMessage(4, spawned.netId));
            Assert.Equal((4, spawned.netId), (response.requestId, response.instanceId));
            NetworkServer.Destroy(spawned.gameObject);
        }

        // Infractions sent by the host to the instructor station (InfractionService -> PIInfractionService), the
        // vehicle's menu key (VehicleService) and the asset name of a network spawn (GameObjectCreationService).
        [Fact]
        public void TextsArriveWithTheirNumbers()
        {
            InfractionNetMessage infraction = null;
            instructor.RegisterClientMessageHandler<InfractionNetMessage>(NetMessageType.INFRACTION_EVENT, m => infraction = (InfractionNetMessage)m);
            var sent = new InfractionNetMessage();
            sent.AddData(31, 2, "INFRACTION_STOP_LINE");
            simulator.ServerSendMessageToOthers(NetMessageType.INFRACTION_EVENT, sent);
            Player.Frame();
            Assert.Equal((31, 2, "INFRACTION_STOP_LINE"), (infraction.Data.infractionId, infraction.Data.categoryId, infraction.Data.locution));

            var hash = NetworkHash128.Parse("0123456789abcdef0123456789abcdef");
            var request = Relay(NetMessageType.SPAWN_REQUEST, new SpawnRequestNetMessage(7, "Cone", hash));
            Assert.Equal((7, "Cone", hash), (request.requestId, request.assetName, request.assetId));
            var vehicle = Relay(NetMessageType.VEHICLE_INFO, new MotorVehicleInitNetMessage(new NetworkInstanceId(21), new NetworkInstanceId(22), "Truck_Ñandú", 0, null));
            Assert.Equal((21u, 22u, "Truck_Ñandú"), (vehicle.InstanceId.Value, vehicle.InstanceGraphicId.Value, vehicle.MenuKey));
        }

        // Enumerations: network errors (PI_ERROR), unloaded cargo, traffic lights, the vehicle's breakdowns.
        [Fact]
        public void EnumsArriveAsSent()
        {
            Assert.Equal(NetError.TRAFFIC, Relay(NetMessageType.PI_ERROR, new ErrorNetMessage(NetError.TRAFFIC)).errorId);
            var cargo = Relay(NetMessageType.UNLOAD_CARGO, new UnloadCargoNetMessage(1.5f, CargoType.ROCK));
            Assert.Equal((1.5f, CargoType.ROCK), (cargo.addedCargo, cargo.cargoType));
            var light = Relay(NetMessageType.TRAFFICLIGHT_INFO,
                new TrafficLightNetMessage { trafficLightId = 8, lightOn = TSTrafficLight.LightType.Yellow, timer = 4, rotX = -90 });
            Assert.Equal((8, TSTrafficLight.LightType.Yellow, 4, -90), (light.trafficLightId, light.lightOn, light.timer, light.rotX));
            var breakdowns = new List<Id> { Id.AsrBroken, Id.BlowoutLeftTire };
            var vehicle = Relay(NetMessageType.VEHICLE_INFO, new MotorVehicleInitNetMessage(new NetworkInstanceId(1), new NetworkInstanceId(2), "Car", 2, breakdowns));
            Assert.Equal(breakdowns, vehicle.VehicleBreakdownsList);
        }
    }
}
