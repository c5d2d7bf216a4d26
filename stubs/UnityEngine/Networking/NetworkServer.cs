// Stand-in for Unity (UnityEngine.Networking, legacy UNet): NetworkServer, the server side: it listens on a TCP port of
// this machine (see NetworkConnection for the transport).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace UnityEngine.Networking
{
    public sealed class NetworkServer
    {
        private static readonly List<NetworkConnection> s_Connections = new List<NetworkConnection>();
        private static readonly ReadOnlyCollection<NetworkConnection> s_ReadOnlyConnections = s_Connections.AsReadOnly();
        private static readonly Dictionary<short, NetworkMessageDelegate> s_Handlers = new Dictionary<short, NetworkMessageDelegate>();
        private static int s_NextConnectionId = 1;

        private NetworkServer() { }

        public static bool active { get; private set; }
        public static int listenPort { get; private set; }
        public static string bindAddress { get; private set; }
        public static bool localClientActive { get; private set; }

        public static ReadOnlyCollection<NetworkConnection> connections => s_ReadOnlyConnections;
        public static Dictionary<short, NetworkMessageDelegate> handlers => s_Handlers;
        public static Dictionary<NetworkInstanceId, NetworkIdentity> objects => NetworkIdentity.spawned;

        public static GameObject FindLocalObject(NetworkInstanceId netId) => ClientScene.FindLocalObject(netId);

        public static bool Listen(int serverPort) => Listen(null, serverPort);

        public static bool Listen(string ipAddress, int serverPort)
        {
            if (active && listenPort != serverPort) return false;
            if (!active)
            {
                try
                {
                    IPAddress ip = string.IsNullOrEmpty(ipAddress) ? IPAddress.Any : Dns.GetHostAddresses(ipAddress)[0];
                    LocalTransport.listener = new TcpListener(ip, serverPort);
                    LocalTransport.listener.Start();
                }
                catch (SocketException ex)
                {
                    Debug.LogError("NetworkServer could not listen on " + ipAddress + ":" + serverPort + ": " + ex.Message);
                    LocalTransport.listener = null;
                    return false;
                }
                active = true;
                RegisterSystemHandlers();
                serverPort = ((IPEndPoint)LocalTransport.listener.LocalEndpoint).Port;
            }
            listenPort = serverPort;
            bindAddress = ipAddress;
            return true;
        }

        private static void RegisterSystemHandlers()
        {
            s_Handlers[MsgType.Ready] = msg => SetClientReady(msg.conn);
            s_Handlers[MsgType.Command] = OnCommandMessage;
            s_Handlers[MsgType.RemovePlayer] = msg => { };
        }

        public static void Shutdown()
        {
            if (!active) return;
            foreach (NetworkConnection conn in s_Connections.ToArray())
            {
                conn.Disconnect();
                LocalTransport.Forget(conn);
            }
            s_Connections.Clear();
            s_Handlers.Clear();
            LocalTransport.listener?.Stop();
            LocalTransport.listener = null;
            active = false;
            localClientActive = false;
            listenPort = 0;
            s_NextConnectionId = 1;
        }

        // The host's own client asks to connect: the server-side end is created and paired with it.
        internal static NetworkConnection Accept(NetworkConnection clientSide)
        {
            NetworkConnection serverSide = NewConnection(0, "localClient");
            serverSide.hostId = -1;
            serverSide.peer = clientSide;
            clientSide.peer = serverSide;
            clientSide.connectionId = 0;
            localClientActive = true;
            s_Connections.Insert(0, serverSide);
            LocalTransport.PostSystem(serverSide, MsgType.Connect);
            return serverSide;
        }

        // A client has connected to the listening socket.
        internal static void Accept(Socket socket)
        {
            NetworkConnection serverSide = NewConnection(s_NextConnectionId++, ((IPEndPoint)socket.RemoteEndPoint).Address.MapToIPv4().ToString());
            LocalTransport.Open(serverSide, socket);
            s_Connections.Add(serverSide);
            LocalTransport.PostSystem(serverSide, MsgType.Connect);
        }

        private static NetworkConnection NewConnection(int id, string address)
        {
            var conn = new NetworkConnection { hostId = 0, connectionId = id, address = address, handlers = s_Handlers, isConnected = true };
            conn.onDisconnected = RemoveConnection;
            return conn;
        }

        private static void RemoveConnection(NetworkConnection conn)
        {
            s_Connections.Remove(conn);
            if (conn.connectionId == 0) localClientActive = false;
        }

        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            s_Handlers[msgType] = handler;
        }

        public static void UnregisterHandler(short msgType)
        {
            s_Handlers.Remove(msgType);
        }

        public static void ClearHandlers()
        {
            s_Handlers.Clear();
        }

        public static bool SendToAll(short msgType, MessageBase msg)
        {
            bool result = true;
            foreach (NetworkConnection conn in s_Connections.ToArray())
                result &= conn.Send(msgType, msg);
            return result;
        }

        public static bool SendToReady(GameObject contextObj, short msgType, MessageBase msg)
        {
            bool result = true;
            foreach (NetworkConnection conn in s_Connections.ToArray())
                if (conn.isReady) result &= conn.Send(msgType, msg);
            return result;
        }

        public static void SendToClient(int connectionId, short msgType, MessageBase msg)
        {
            NetworkConnection conn = s_Connections.FirstOrDefault(c => c.connectionId == connectionId);
            if (conn != null)
            {
                conn.Send(msgType, msg);
                return;
            }
            Debug.LogError("Failed to send message to connection ID '" + connectionId + ", not found in connection list");
        }

        internal static void SendWriterToReady(GameObject contextObj, NetworkWriter writer, int channelId)
        {
            foreach (NetworkConnection conn in s_Connections.ToArray())
                if (conn.isReady) conn.SendWriter(writer, channelId);
        }

        // A client of another process that becomes ready is sent every spawned object.
        public static void SetClientReady(NetworkConnection conn)
        {
            if (conn == null) return;
            bool wasReady = conn.isReady;
            conn.isReady = true;
            if (wasReady || conn.hostId == -1) return;
            foreach (NetworkIdentity identity in NetworkIdentity.spawned.Values.ToArray())
                if (identity != null && identity.isServer) SendSpawn(identity, conn);
        }

        // Ready clients of other processes get a spawned object as a copy of its prefab (the host's own client shares it).
        internal static void SendSpawn(NetworkIdentity identity, NetworkConnection only)
        {
            var msg = new ObjectSpawnMessage { netId = identity.netId, assetId = identity.assetId, position = identity.transform.position, rotation = identity.transform.rotation };
            foreach (NetworkConnection conn in only != null ? new[] { only } : s_Connections.ToArray())
                if (conn.hostId != -1 && conn.isReady) conn.Send(MsgType.ObjectSpawn, msg);
        }

        public static void SetClientNotReady(NetworkConnection conn)
        {
            if (conn == null || !conn.isReady) return;
            conn.isReady = false;
            conn.Send(MsgType.NotReady, new EmptyMessage());
        }

        public static void SetAllClientsNotReady()
        {
            foreach (NetworkConnection conn in s_Connections.ToArray())
                SetClientNotReady(conn);
        }

        // Commands from clients: [packed cmdHash][netId][arguments], dispatched to the registered behaviour.
        private static void OnCommandMessage(NetworkMessage netMsg)
        {
            int cmdHash = (int)netMsg.reader.ReadPackedUInt32();
            NetworkInstanceId netId = netMsg.reader.ReadNetworkId();
            if (!NetworkIdentity.spawned.TryGetValue(netId, out NetworkIdentity identity) || identity == null)
            {
                Debug.LogWarning("Instance not found when handling Command message [netId=" + netId + "]");
                return;
            }
            identity.HandleCommand(cmdHash, netMsg.reader);
        }

        public static bool SpawnObjects()
        {
            if (!active) return false;
            foreach (NetworkIdentity identity in Object.FindObjectsOfType<NetworkIdentity>())
                if (identity.netId.IsEmpty() && !identity.serverOnly)
                    Spawn(identity.gameObject);
            return true;
        }

        public static void Spawn(GameObject obj)
        {
            if (!active)
            {
                Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server.");
                return;
            }
            if (obj == null) return;
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj);
                return;
            }
            identity.OnSpawned();
        }

        public static void Destroy(GameObject obj)
        {
            if (obj == null) return;
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            if (identity != null)
            {
                foreach (NetworkConnection conn in s_Connections)
                {
                    conn.clientOwnedObjects.Remove(identity.netId);
                    if (conn.hostId != -1 && conn.isReady) conn.Send(MsgType.ObjectDestroy, new ObjectDestroyMessage { netId = identity.netId });
                }
                identity.OnDespawned();
            }
            Object.Destroy(obj);
        }

        public static void DestroyPlayersForConnection(NetworkConnection conn)
        {
            if (conn == null) return;
            foreach (PlayerController player in conn.playerControllers.ToArray())
                if (player.gameObject != null) Destroy(player.gameObject);
            conn.playerControllers.Clear();
            foreach (NetworkInstanceId netId in conn.clientOwnedObjects.ToArray())
                if (NetworkIdentity.spawned.TryGetValue(netId, out NetworkIdentity identity) && identity != null)
                    Destroy(identity.gameObject);
            conn.clientOwnedObjects.Clear();
        }
    }
}
