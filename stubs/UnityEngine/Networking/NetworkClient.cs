// Stand-in for Unity (UnityEngine.Networking, legacy UNet): NetworkClient and ClientScene, the client side: it connects
// to a server's TCP port on this machine (see NetworkConnection for the transport).
using System.Collections.Generic;
using System.Net.Sockets;

namespace UnityEngine.Networking
{
    public class NetworkClient
    {
        private static readonly List<NetworkClient> s_Clients = new List<NetworkClient>();

        private readonly Dictionary<short, NetworkMessageDelegate> m_Handlers = new Dictionary<short, NetworkMessageDelegate>();
        private NetworkConnection m_Connection;

        public NetworkClient()
        {
            s_Clients.Add(this);
            active = true;
            m_Handlers[MsgType.Rpc] = ClientScene.OnRpcMessage;
            m_Handlers[MsgType.NotReady] = ClientScene.OnNotReadyMessage;
            m_Handlers[MsgType.ObjectSpawn] = ClientScene.OnObjectSpawn;
            m_Handlers[MsgType.ObjectDestroy] = ClientScene.OnObjectDestroy;
            m_Handlers[MsgType.LocalClientAuthority] = ClientScene.OnClientAuthority;
        }

        public static List<NetworkClient> allClients => s_Clients;
        public static bool active { get; private set; }

        public string serverIp { get; private set; } = string.Empty;
        public int serverPort { get; private set; }
        public NetworkConnection connection => m_Connection;
        public Dictionary<short, NetworkMessageDelegate> handlers => m_Handlers;
        public bool isConnected => m_Connection != null && m_Connection.isConnected;

        // Only a server at an address of this machine can be reached.
        public void Connect(string serverIp, int serverPort)
        {
            this.serverIp = serverIp;
            this.serverPort = serverPort;
            m_Connection = NewConnection(serverIp);
            m_Connection.isConnected = true;
            var socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
            try
            {
                if (!LocalTransport.IsLocalAddress(serverIp)) throw new SocketException((int)SocketError.HostUnreachable);
                socket.Connect(serverIp, serverPort);
                LocalTransport.Open(m_Connection, socket);
                m_Connection.connectionId = 1;
                LocalTransport.PostSystem(m_Connection, MsgType.Connect);
            }
            catch (SocketException)
            {
                // No server answers: the attempt ends with a disconnect, as a timed-out connection would.
                socket.Close();
                LocalTransport.PostSystem(m_Connection, MsgType.Disconnect);
            }
        }

        // The host's own client, joined to the server without the transport.
        internal void ConnectLocalServer()
        {
            serverIp = "localServer";
            serverPort = NetworkServer.listenPort;
            m_Connection = NewConnection(serverIp);
            NetworkServer.Accept(m_Connection);
            m_Connection.isConnected = true;
            LocalTransport.PostSystem(m_Connection, MsgType.Connect);
        }

        private NetworkConnection NewConnection(string address)
        {
            var conn = new NetworkConnection { hostId = 0, address = address, handlers = m_Handlers };
            conn.onDisconnected = c => { if (ClientScene.readyConnection == c) ClientScene.ClearReady(); };
            return conn;
        }

        public bool Send(short msgType, MessageBase msg)
        {
            if (m_Connection == null || !m_Connection.isConnected)
            {
                Debug.LogError("NetworkClient Send when not connected to a server");
                return false;
            }
            return m_Connection.Send(msgType, msg);
        }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            m_Handlers[msgType] = handler;
        }

        public void UnregisterHandler(short msgType)
        {
            m_Handlers.Remove(msgType);
        }

        public void Disconnect()
        {
            if (m_Connection == null) return;
            m_Connection.Disconnect();
            LocalTransport.Forget(m_Connection);
            if (ClientScene.readyConnection == m_Connection) ClientScene.ClearReady();
        }

        public void Shutdown()
        {
            Disconnect();
            m_Connection = null;
            s_Clients.Remove(this);
            if (s_Clients.Count == 0) active = false;
        }

        public static void ShutdownAll()
        {
            foreach (NetworkClient client in s_Clients.ToArray()) client.Shutdown();
            s_Clients.Clear();
            active = false;
        }
    }

    public class ClientScene
    {
        private static readonly Dictionary<NetworkHash128, GameObject> s_Prefabs = new Dictionary<NetworkHash128, GameObject>();

        public static NetworkConnection readyConnection { get; private set; }
        public static bool ready { get; private set; }

        public static Dictionary<NetworkInstanceId, NetworkIdentity> objects => NetworkIdentity.spawned;
        public static Dictionary<NetworkHash128, GameObject> prefabs => s_Prefabs;

        public static GameObject FindLocalObject(NetworkInstanceId netId)
        {
            if (NetworkIdentity.spawned.TryGetValue(netId, out NetworkIdentity identity) && identity != null)
                return identity.gameObject;
            return null;
        }

        public static void RegisterPrefab(GameObject prefab)
        {
            if (prefab == null) return;
            NetworkIdentity identity = prefab.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.LogError("Could not register '" + prefab.name + "' since it contains no NetworkIdentity component");
                return;
            }
            identity.EnsureAssetId();
            s_Prefabs[identity.assetId] = prefab;
        }

        public static bool Ready(NetworkConnection conn)
        {
            if (ready)
            {
                Debug.LogError("A connection has already been set as ready. There can only be one.");
                return false;
            }
            if (conn == null) return false;
            ready = true;
            readyConnection = conn;
            conn.isReady = true;
            conn.Send(MsgType.Ready, new EmptyMessage());
            return true;
        }

        public static bool AddPlayer(NetworkConnection readyConn, short playerControllerId)
        {
            NetworkConnection conn = readyConn ?? readyConnection;
            if (conn == null || !conn.isConnected) return false;
            foreach (PlayerController player in conn.playerControllers)
                if (player.playerControllerId == playerControllerId && player.IsValid) return false;
            conn.Send(MsgType.AddPlayer, new IntegerMessage(playerControllerId));
            return true;
        }

        internal static void ClearReady()
        {
            ready = false;
            readyConnection = null;
        }

        // RPCs from the server: [packed rpcHash][netId][arguments].
        internal static void OnRpcMessage(NetworkMessage netMsg)
        {
            int rpcHash = (int)netMsg.reader.ReadPackedUInt32();
            NetworkInstanceId netId = netMsg.reader.ReadNetworkId();
            if (!NetworkIdentity.spawned.TryGetValue(netId, out NetworkIdentity identity) || identity == null)
            {
                Debug.LogWarning("Did not find target for RPC message for " + netId);
                return;
            }
            identity.HandleRpc(rpcHash, netMsg.reader);
        }

        // A server object of another process: a copy of its registered prefab, under the server's id.
        internal static void OnObjectSpawn(NetworkMessage netMsg)
        {
            var msg = netMsg.ReadMessage<ObjectSpawnMessage>();
            if (NetworkIdentity.spawned.TryGetValue(msg.netId, out NetworkIdentity existing) && existing != null)
            {
                existing.transform.SetPositionAndRotation(msg.position, msg.rotation);
                return;
            }
            if (!s_Prefabs.TryGetValue(msg.assetId, out GameObject prefab))
            {
                Debug.LogError("Failed to spawn server object, did you forget to add it to the NetworkManager? assetId=" + msg.assetId + " netId=" + msg.netId);
                return;
            }
            Object.Instantiate(prefab, msg.position, msg.rotation).GetComponent<NetworkIdentity>().OnClientSpawned(msg.netId);
        }

        internal static void OnObjectDestroy(NetworkMessage netMsg)
        {
            GameObject go = FindLocalObject(netMsg.ReadMessage<ObjectDestroyMessage>().netId);
            if (go != null) Object.Destroy(go);
        }

        internal static void OnClientAuthority(NetworkMessage netMsg)
        {
            var msg = netMsg.ReadMessage<ClientAuthorityMessage>();
            if (NetworkIdentity.spawned.TryGetValue(msg.netId, out NetworkIdentity identity) && identity != null)
                identity.SetClientAuthority(msg.authority);
        }

        internal static void OnNotReadyMessage(NetworkMessage netMsg)
        {
            if (readyConnection == netMsg.conn) ClearReady();
            netMsg.conn.isReady = false;
        }
    }
}
