// Stand-in for Unity (UnityEngine.Networking, legacy UNet): NetworkManager, which starts the in-process server and
// clients, pumps their message queue each frame and calls its virtual callbacks.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        [SerializeField] private int m_NetworkPort = 7777;
        [SerializeField] private bool m_ServerBindToIP;
        [SerializeField] private string m_ServerBindAddress = string.Empty;
        [SerializeField] private string m_NetworkAddress = "localhost";
        [SerializeField] private bool m_DontDestroyOnLoad = true;
        [SerializeField] private bool m_AutoCreatePlayer = true;
        [SerializeField] private string m_OfflineScene = string.Empty;
        [SerializeField] private string m_OnlineScene = string.Empty;
        [SerializeField] private List<GameObject> m_SpawnPrefabs = new List<GameObject>();

        public static NetworkManager singleton;
        public static string networkSceneName = string.Empty;

        public NetworkClient client;
        public bool isNetworkActive;

        private static NetworkConnection s_ClientReadyConnection;
        private static string s_LoadingScene;

        public int networkPort { get => m_NetworkPort; set => m_NetworkPort = value; }
        public bool serverBindToIP { get => m_ServerBindToIP; set => m_ServerBindToIP = value; }
        public string serverBindAddress { get => m_ServerBindAddress; set => m_ServerBindAddress = value; }
        public string networkAddress { get => m_NetworkAddress; set => m_NetworkAddress = value; }
        public bool dontDestroyOnLoad { get => m_DontDestroyOnLoad; set => m_DontDestroyOnLoad = value; }
        public bool autoCreatePlayer { get => m_AutoCreatePlayer; set => m_AutoCreatePlayer = value; }
        public string offlineScene { get => m_OfflineScene; set => m_OfflineScene = value; }
        public string onlineScene { get => m_OnlineScene; set => m_OnlineScene = value; }
        public List<GameObject> spawnPrefabs => m_SpawnPrefabs;

        private void Awake()
        {
            if (singleton != null && singleton != this)
            {
                Destroy(gameObject);
                return;
            }
            singleton = this;
            if (m_DontDestroyOnLoad) DontDestroyOnLoad(gameObject);
        }

        private void Update()
        {
            LocalTransport.Pump();
        }

        // ---- starting and stopping ----

        public bool StartServer()
        {
            if (m_RunningServer) return true;
            OnStartServer();
            int port = m_NetworkPort;
            bool listening = m_ServerBindToIP && !string.IsNullOrEmpty(m_ServerBindAddress)
                ? NetworkServer.Listen(m_ServerBindAddress, port)
                : NetworkServer.Listen(port);
            if (!listening)
            {
                Debug.LogError("StartServer listen failed.");
                return false;
            }
            m_RunningServer = true;
            RegisterServerMessages();
            isNetworkActive = true;
            if (!string.IsNullOrEmpty(m_OnlineScene) && m_OnlineScene != SceneManager.GetActiveScene().name && m_OnlineScene != m_OfflineScene)
                ServerChangeScene(m_OnlineScene);
            else
                NetworkServer.SpawnObjects();
            return true;
        }

        private bool m_RunningServer;

        public NetworkClient StartHost()
        {
            OnStartHost();
            if (!StartServer()) return null;
            client = new NetworkClient();
            RegisterClientMessages(client);
            foreach (GameObject prefab in m_SpawnPrefabs) if (prefab != null) ClientScene.RegisterPrefab(prefab);
            client.ConnectLocalServer();
            isNetworkActive = true;
            OnStartClient(client);
            return client;
        }

        public NetworkClient StartClient()
        {
            isNetworkActive = true;
            client = new NetworkClient();
            RegisterClientMessages(client);
            foreach (GameObject prefab in m_SpawnPrefabs) if (prefab != null) ClientScene.RegisterPrefab(prefab);
            if (string.IsNullOrEmpty(m_NetworkAddress))
            {
                Debug.LogError("Must set the Network Address field in the manager");
                return null;
            }
            client.Connect(m_NetworkAddress, m_NetworkPort);
            OnStartClient(client);
            return client;
        }

        public void StopHost()
        {
            OnStopHost();
            StopServer();
            StopClient();
        }

        public void StopServer()
        {
            if (!NetworkServer.active) return;
            OnStopServer();
            NetworkServer.Shutdown();
            m_RunningServer = false;
            isNetworkActive = false;
        }

        public void StopClient()
        {
            OnStopClient();
            if (client != null)
            {
                client.Disconnect();
                client.Shutdown();
                client = null;
            }
            s_ClientReadyConnection = null;
            ClientScene.ClearReady();
            isNetworkActive = false;
        }

        public static void Shutdown()
        {
            if (singleton == null) return;
            NetworkManager manager = singleton;
            singleton = null;
            if (manager.m_RunningServer || NetworkServer.active) manager.StopServer();
            if (manager.client != null) manager.StopClient();
        }

        // ---- scenes ----

        public virtual void ServerChangeScene(string newSceneName)
        {
            if (string.IsNullOrEmpty(newSceneName))
            {
                Debug.LogError("ServerChangeScene empty scene name");
                return;
            }
            NetworkServer.SetAllClientsNotReady();
            networkSceneName = newSceneName;
            s_LoadingScene = newSceneName;
            SceneManager.sceneLoaded += OnServerSceneLoaded;
            SceneManager.LoadScene(newSceneName);
        }

        private void OnServerSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene.name != s_LoadingScene) return;
            SceneManager.sceneLoaded -= OnServerSceneLoaded;
            s_LoadingScene = null;
            if (!NetworkServer.active) return;
            NetworkServer.SpawnObjects();
            OnServerSceneChanged(networkSceneName);
            NetworkServer.SendToAll(MsgType.Scene, new StringMessage(networkSceneName));
        }

        // ---- message wiring ----

        private void RegisterServerMessages()
        {
            NetworkServer.RegisterHandler(MsgType.Connect, OnServerConnectInternal);
            NetworkServer.RegisterHandler(MsgType.Disconnect, msg => OnServerDisconnect(msg.conn));
            NetworkServer.RegisterHandler(MsgType.Ready, msg => OnServerReady(msg.conn));
            NetworkServer.RegisterHandler(MsgType.AddPlayer, OnServerAddPlayerInternal);
            NetworkServer.RegisterHandler(MsgType.RemovePlayer, OnServerRemovePlayerInternal);
            NetworkServer.RegisterHandler(MsgType.Error, msg => OnServerError(msg.conn, msg.ReadMessage<IntegerMessage>().value));
        }

        private void RegisterClientMessages(NetworkClient c)
        {
            c.RegisterHandler(MsgType.Connect, OnClientConnectInternal);
            c.RegisterHandler(MsgType.Disconnect, msg => OnClientDisconnect(msg.conn));
            c.RegisterHandler(MsgType.NotReady, msg =>
            {
                ClientScene.OnNotReadyMessage(msg);
                OnClientNotReady(msg.conn);
            });
            c.RegisterHandler(MsgType.Error, msg => OnClientError(msg.conn, msg.ReadMessage<IntegerMessage>().value));
            c.RegisterHandler(MsgType.Scene, OnClientSceneInternal);
        }

        private void OnServerConnectInternal(NetworkMessage netMsg)
        {
            if (!string.IsNullOrEmpty(networkSceneName) && networkSceneName != m_OfflineScene && s_LoadingScene == null)
                netMsg.conn.Send(MsgType.Scene, new StringMessage(networkSceneName));
            OnServerConnect(netMsg.conn);
        }

        private void OnServerAddPlayerInternal(NetworkMessage netMsg)
        {
            short controllerId = (short)netMsg.ReadMessage<IntegerMessage>().value;
            OnServerAddPlayer(netMsg.conn, controllerId);
        }

        private void OnServerRemovePlayerInternal(NetworkMessage netMsg)
        {
            short controllerId = (short)netMsg.ReadMessage<IntegerMessage>().value;
            PlayerController player = netMsg.conn.playerControllers.Find(p => p.playerControllerId == controllerId);
            if (player != null)
            {
                OnServerRemovePlayer(netMsg.conn, player);
                netMsg.conn.playerControllers.Remove(player);
            }
        }

        private void OnClientConnectInternal(NetworkMessage netMsg)
        {
            if (string.IsNullOrEmpty(m_OnlineScene) || m_OnlineScene == m_OfflineScene)
                OnClientConnect(netMsg.conn);
            else
                s_ClientReadyConnection = netMsg.conn;
        }

        // The scene is shared by the whole process: it is already loaded when a client hears of it.
        private void OnClientSceneInternal(NetworkMessage netMsg)
        {
            netMsg.ReadMessage<StringMessage>();
            if (s_ClientReadyConnection != null)
            {
                NetworkConnection conn = s_ClientReadyConnection;
                s_ClientReadyConnection = null;
                OnClientConnect(conn);
            }
            OnClientSceneChanged(netMsg.conn);
        }

        // ---- server callbacks ----

        public virtual void OnServerConnect(NetworkConnection conn) { }

        public virtual void OnServerDisconnect(NetworkConnection conn)
        {
            NetworkServer.DestroyPlayersForConnection(conn);
        }

        public virtual void OnServerReady(NetworkConnection conn)
        {
            NetworkServer.SetClientReady(conn);
        }

        // No player prefab is configured in this stand-in: a player is recorded without an object.
        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (conn.playerControllers.Exists(p => p.playerControllerId == playerControllerId)) return;
            conn.playerControllers.Add(new PlayerController { playerControllerId = playerControllerId });
        }

        public virtual void OnServerRemovePlayer(NetworkConnection conn, PlayerController player)
        {
            if (player.gameObject != null) NetworkServer.Destroy(player.gameObject);
        }

        public virtual void OnServerError(NetworkConnection conn, int errorCode) { }

        public virtual void OnServerSceneChanged(string sceneName) { }

        // ---- client callbacks ----

        public virtual void OnClientConnect(NetworkConnection conn)
        {
            if (string.IsNullOrEmpty(m_OnlineScene) || m_OnlineScene == m_OfflineScene)
            {
                ClientScene.Ready(conn);
                if (m_AutoCreatePlayer) ClientScene.AddPlayer(conn, 0);
            }
        }

        public virtual void OnClientDisconnect(NetworkConnection conn)
        {
            StopClient();
        }

        public virtual void OnClientError(NetworkConnection conn, int errorCode) { }

        public virtual void OnClientNotReady(NetworkConnection conn) { }

        public virtual void OnClientSceneChanged(NetworkConnection conn)
        {
            if (!ClientScene.ready) ClientScene.Ready(conn);
            if (m_AutoCreatePlayer) ClientScene.AddPlayer(conn, 0);
        }

        // ---- start/stop callbacks ----

        public virtual void OnStartHost() { }
        public virtual void OnStartServer() { }
        public virtual void OnStartClient(NetworkClient client) { }
        public virtual void OnStopServer() { }
        public virtual void OnStopClient() { }
        public virtual void OnStopHost() { }
    }
}
