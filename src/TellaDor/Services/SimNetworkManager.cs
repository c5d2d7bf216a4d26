/*
 * Runs this station's Unity networking as either host or client, adds LAN discovery of simulator
 * sessions, and adds a separate UDP text channel. Zenject first injects the services through
 * ResolveDependencies. GlobalInitialization then reads the mode and port from configuration, opens
 * the UDP listener and reports ready or failed through events. StartDiscovery broadcasts or
 * listens for a padded announcement string, and a coroutine drops sessions that
 * AddSimulationSession has not refreshed recently. StartNetwork first loads the queued spawnable
 * objects through the bundle service, and only then starts the host or client through a stored
 * callback.
 */
namespace TellaDor.Services
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using TellaDor.Configuration;
    using TellaDor.Exceptions;
    using TellaDor.Log;
    using UnityEngine;
    using UnityEngine.Networking;
    using Zenject;

    public class SimNetworkManager : NetworkManager, INetworkService
    {
        #region private variables

        /// <summary>
        /// Fetched from the LogManager singleton at construction, so logging works before
        /// dependency injection has run.
        /// </summary>
        private IExtendedLogger logger = LogManager.Instance.GetLogger();
        /// <summary>
        /// The interface's type name with its namespace removed; every log call in this class uses
        /// it as the tag.
        /// </summary>
        private readonly string logTag = typeof(INetworkService).ToString().RemoveNamespaceFromClassName();
        /// <summary>
        /// The two UDP ports are swapped by IsPI: a PI listens on 7779 and sends to 7778, and a
        /// simulator does the reverse, so a PI and a simulator reach each other.
        /// </summary>
        private const int PIPortUdp = 7779;
        private const int SimPortUdp = 7778;
        private UDPClient udpClient;
        private IBundleService bundleService;
        /// <summary>
        /// Set by OnStopClient and reset when a client start begins; StopNetwork reads it so
        /// StopClient is not called on a client that has already stopped.
        /// </summary>
        private bool _clientHasBeenStoped;
        private IConfiguration _configuration;
        private IErrorHandler _errorHandler;
        private IContextService _context;
        private ProductFsmFactory _productFactory;

        #endregion

        /// <summary>
        /// Objects queued by RegisterSpawnableObject; the list is emptied after every bundle load,
        /// so each StartNetwork registers only what was queued since the previous one.
        /// </summary>
        private List<GameObject> gameObjectsToRegister = new List<GameObject>();

        /// <summary>
        /// Holds StartHost or StartClient between RegisterGameObjects and the asynchronous
        /// OnLoadedFromBundle; a second registration before the load completes replaces the first
        /// callback.
        /// </summary>
        private Func<NetworkClient> onRegisteredCallback = null;

        /// <summary>
        /// Register a new exam. When The server is started it will spawn this object
        /// </summary>
        /// <param name="go"></param>
        public bool RegisterSpawnableObject(GameObject go)
        {
            // Objects that fail IsRuntimeNetObject are rejected with false; an object already
            // queued is not added twice but still returns true.
            if (!go.IsRuntimeNetObject())
                return false;

            if (!gameObjectsToRegister.Contains(go))
                gameObjectsToRegister.Add(go);
            return true;
        }

        private void RegisterGameObjects(Func<NetworkClient> onRegistered)
        {
            this.onRegisteredCallback = onRegistered;

            // convert the string ['exam_a' -> 'exam_A']
            string[] goNames = gameObjectsToRegister.Select(go => go.name.ToBundlePrefabString()).ToArray();
            // Loading is asynchronous; the network only starts once OnLoadedFromBundle runs.
            this.bundleService.LoadAssets(goNames, OnLoadedFromBundle);
        }

        /// <summary>
        /// Each non-null loaded asset is taken off the pending list and registered with
        /// ClientScene. Anything still pending afterwards is added to spawnPrefabs and registered
        /// directly, so every queued object ends up registered one way or the other.
        /// </summary>
        private void OnLoadedFromBundle(object[] gos)
        {
            foreach (UnityEngine.Object o in gos)
            {
                // Null results are skipped, so the matching queued object stays pending and is
                // handled by the fallback loop.
                if (o.IsNull())
                {
                    continue;
                }

#pragma warning disable RECS0017 // Possible compare of value type with 'null'
                // If the loaded asset is not an element of the list, Remove changes nothing and
                // that queued object also goes through the fallback loop.
                gameObjectsToRegister.Remove(o as GameObject);
#pragma warning restore RECS0017 // Possible compare of value type with 'null'
                ClientScene.RegisterPrefab(o as GameObject);
            }

            foreach (GameObject go in gameObjectsToRegister)
            {
                // The Contains check keeps spawnPrefabs free of duplicates when StartNetwork is
                // called more than once.
                if (!spawnPrefabs.Contains(go))
                {
                    this.spawnPrefabs.Add(go);
                    ClientScene.RegisterPrefab(go);
                }
            }

            // Clear all
            gameObjectsToRegister.Clear();

            // Called after the list is cleared, and the NetworkClient it returns is not used here.
            // The field is nulled so that a later load cannot start the network with a stale
            // callback.
            this.onRegisteredCallback();
            this.onRegisteredCallback = null;
        }

        #region service callbacks

        public event SimulatorSessionReceived OnSimulationSessionReceived;

        public event SimulatorSessionDeleted OnSimulationSessionDeleted;

        #endregion

        #region service state

        public event ServiceReady OnServiceReady;

        public event ServiceInitializationFailed OnServiceFailed;

        #endregion

        #region NetworkManager callbacks

        // the active sessions

        public Dictionary<string, SimulatorNetSession> Sessions { get; private set; }

        /// <summary>
        /// A fixed string equal to the interface's full name, unlike logTag, which drops the
        /// namespace.
        /// </summary>
        public string ServiceName
        {
            get { return "TellaDor.Services.INetworkService"; }
        }

        private bool _IsServiceReady;

        /// <summary>
        /// Only GlobalInitialization sets it, and only after both configuration and UDP setup
        /// succeed; it is never set back to false.
        /// </summary>
        public bool IsServiceReady
        {
            get { return _IsServiceReady; }
            private set { _IsServiceReady = value; }
        }

        private NETWORK_MODE _networkMode;

        /// <summary>
        /// Set only by SetNetworkInfo, so before GlobalInitialization it holds the enum's default
        /// value.
        /// </summary>
        public NETWORK_MODE NetworkMode
        {
            get { return _networkMode; }
        }

        public event ConnectionAction OnServerConnectedClient;

        public override void OnServerConnect(NetworkConnection conn)
        {
            base.OnServerConnect(conn);
            if (OnServerConnectedClient.IsNotNull())
                OnServerConnectedClient(conn);
        }

        /// <summary>
        /// The server-side disconnect raises the same OnClientDisconnected event as the client-side
        /// one, so subscribers hear about disconnects from both roles.
        /// </summary>
        public override void OnServerDisconnect(NetworkConnection conn)
        {
            base.OnServerDisconnect(conn);

            if (OnClientDisconnected.IsNotNull())
                OnClientDisconnected.Invoke(conn);
        }

        public override void OnServerReady(NetworkConnection conn)
        {
            base.OnServerReady(conn);
        }

        public event ConnectionAction OnServerAddedPlayer;

        /// <summary>
        /// The base runs first to add the player, then the log entry and the event follow.
        /// </summary>
        public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            base.OnServerAddPlayer(conn, playerControllerId);
            logger.Log(this.logTag, string.Format("OnServerAddPlayer [{0}] in address [{1}] ", playerControllerId, conn.address));

            // trigger event
            if (OnServerAddedPlayer.IsNotNull())
                OnServerAddedPlayer(conn);
        }

        public override void OnServerRemovePlayer(NetworkConnection conn, PlayerController player)
        {
            base.OnServerRemovePlayer(conn, player);
            // The hash code of the player's game object is logged to tell player instances apart.
            logger.Log(this.logTag, string.Format("OnServerRemovePlayer [{0} code {1}] in address [{2}] ", player.playerControllerId, player.gameObject.GetHashCode(), conn.address));
        }

        public override void ServerChangeScene(string newSceneName)
        {
            base.ServerChangeScene(newSceneName);
            Debug.Log("ServerChangeScene " + newSceneName);
        }

        public override void OnServerSceneChanged(string sceneName)
        {
            base.OnServerSceneChanged(sceneName);
            logger.Log(this.logTag, "OnServerSceneChanged " + sceneName);
        }

        public override void OnServerError(NetworkConnection conn, int errorCode)
        {
            base.OnServerError(conn, errorCode);

            // Reported with the same code pair that GlobalInitialization passes to
            // OnServiceFailed.
            _errorHandler.RaiseError(37, 999, string.Format("On Server Error {0} for connection {1}", errorCode, conn.address));
        }

        public void SpawnSceneObjects()
        {
            NetworkServer.SpawnObjects();
        }

        #endregion

        #region Host start/stop callbacks

        public event Action OnHostStarted;

        public event Action OnHostStopped;

        public override void OnStartHost()
        {
            base.OnStartHost();
            logger.Log(this.logTag, "Host Started");

            // trigger event
            if (OnHostStarted.IsNotNull())
                OnHostStarted();
        }

        public override void OnStopHost()
        {
            base.OnStopHost();
            logger.Log(this.logTag, "Host Stopped");

            // trigger event
            if (OnHostStopped.IsNotNull())
                OnHostStopped();
        }

        #endregion

        #region received udp messages

        public event Action<string, string> OnUdpMessageReceived;

        /// <summary>
        /// Needs the injected configuration. The handler is attached after the listener starts, and
        /// CloseUdpCommunication detaches it.
        /// </summary>
        private void InitUdpCommunication()
        {
            var udpPort = _configuration.ProductModel.IsPI ? PIPortUdp : SimPortUdp;
            this.udpClient = new UDPClient();
            this.udpClient.StartListener(udpPort);
            this.udpClient.OnMessageReceived += Receive;
        }

        private void CloseUdpCommunication()
        {
            // Detaching before Close keeps Receive from running during shutdown. Nulling the field
            // lets OnDestroy's null check skip a second close.
            this.udpClient.OnMessageReceived -= Receive;
            this.udpClient.Close();
            this.udpClient = null;
        }

        /// <summary>
        /// Needs udpClient from GlobalInitialization. The target port is the opposite of the listen
        /// port, and the local IP is prefixed, so "go" is sent as "&lt;local ip&gt;;go".
        /// </summary>
        public void SendUdpMessage(string message, string ip)
        {
            var udpPort = _configuration.ProductModel.IsPI ? SimPortUdp : PIPortUdp;

            message = string.Format("{0};{1}", NetUtils.GetLocalIPAddress(), message);
            this.udpClient.SendMessage(message, ip, udpPort);
        }

        /// <summary>
        /// Reverses SendUdpMessage's framing: strs[0] is the sender IP and strs[1] the message,
        /// which is raised first. Null text or text without a ';' is dropped, and anything after a
        /// second ';' is not passed on.
        /// </summary>
        private void Receive(string text)
        {
            if (text == null)
                return;

            string[] strs = text.Split(';');
            if (strs.Length < 2)
                return;

            // trigger event in GUI Event/State machine
            if (OnUdpMessageReceived.IsNotNull())
                OnUdpMessageReceived(strs[1], strs[0]);
        }

        #endregion

        #region Client callbacks

        // Variable to know if all messages have been registered

        public bool IsClientReady { get; set; }

        public event ConnectionAction OnClientConnected;

        public event ConnectionAction OnClientDisconnected;

        /// <summary>
        /// The base manager's client field, which is null until StartClient or StartHost has
        /// created it.
        /// </summary>
        public NetworkClient Client
        {
            get { return this.client; }
        }

        /// <summary>
        /// Assigned in OnClientConnect and left assigned by OnClientDisconnect; IsConnected only
        /// checks that it is non-null.
        /// </summary>
        public NetworkConnection Connection { get; set; }

        public override void OnClientConnect(NetworkConnection conn)
        {
            base.OnClientConnect(conn);
            Connection = conn;
            logger.Log(this.logTag, string.Format("Client Connected -> Conx [{0}]", conn.address));

            // trigger event in GUI Event/State machine
            if (OnClientConnected.IsNotNull())
                OnClientConnected(conn);
        }

        public override void OnClientNotReady(NetworkConnection conn)
        {
            base.OnClientNotReady(conn);
            logger.Log(this.logTag, string.Format("OnClientNotReady -> Conx [{0}]", conn.address));
        }

        /// <summary>
        /// The order is: unregister the message handler with id 1000 on the stored connection,
        /// notify subscribers, destroy this connection's players on the server, then send the
        /// simulator FSM its disconnect event.
        /// </summary>
        public override void OnClientDisconnect(NetworkConnection conn)
        {
            base.OnClientDisconnect(conn);

            logger.Log(this.logTag, string.Format("OnClientDisconnect [{0}]", conn.address));

            if (Connection.IsNotNull())
                Connection.UnregisterHandler(1000);
            if (OnClientDisconnected.IsNotNull())
                OnClientDisconnected(conn);

            NetworkServer.DestroyPlayersForConnection(conn);

            // Send the fsm to gDisconnected state
            this._productFactory.CreateSimulatorFsm().GetComponent<PlayMakerFSM>().Fsm.Event("gDisconnected");
        }

        public override void OnClientError(NetworkConnection conn, int errorCode)
        {
            base.OnClientError(conn, errorCode);
            logger.Log(this.logTag, string.Format("OnClientError -> Conx [{0}] ErrorCode [{1}]", conn.address, errorCode));
        }

        public override void OnClientSceneChanged(NetworkConnection conn)
        {
            base.OnClientSceneChanged(conn);
            logger.Log(this.logTag, string.Format("OnClientSceneChanged [{0}]", conn.address));
        }

        public override void OnStartClient(NetworkClient client)
        {
            base.OnStartClient(client);
            if (client != null && client.connection != null)
                logger.Log(this.logTag, string.Format("Started Client [{0}]", client.connection.address));
            else
                logger.Log(logTag, "Started Client [Conex null]");
        }

        /// <summary>
        /// Marks the client as stopped, so a later StopNetwork skips StopClient.
        /// </summary>
        public override void OnStopClient()
        {
            base.OnStopClient();
            logger.Log(logTag, "OnStopClient");
            _clientHasBeenStoped = true;
        }

        #endregion

        #region client actions

        public bool IsConnected()
        {
            return Connection.IsNotNull();
        }

        /// <summary>
        /// Requires a started client, because Client is dereferenced without a check.
        /// </summary>
        public void SetClientReady()
        {
            // Call the server so we tell it that we are ready to start networking objects
            ClientScene.Ready(this.Client.connection);
        }

        #endregion

        #region Network service

        private ICoroutineService coroutineService = null;

        /// <summary>
        /// Zenject calls this method; until it runs, every service field is null, so
        /// GlobalInitialization, StartDiscovery and the error paths depend on it.
        /// </summary>
        [Inject]
        private void ResolveDependencies(IConfiguration configuration, ICoroutineService coroutineService,
            ProductFsmFactory productFactory, IErrorHandler errorHandler, IBundleService bs, IContextService context)
        {
            this._context = context;
            this._configuration = configuration;
            this._productFactory = productFactory;
            this.coroutineService = coroutineService;
            this._errorHandler = errorHandler;
            this.bundleService = bs;
        }

        /// <summary>
        /// Any exception, such as Enum.Parse rejecting an unknown mode name, is caught and reported
        /// through OnServiceFailed, and IsServiceReady stays false. Nothing is rethrown, so with no
        /// subscriber the failure goes unnoticed.
        /// </summary>
        public void GlobalInitialization()
        {
            try
            {
                this.SetNetworkInfo();
                this.InitUdpCommunication();

                this.IsServiceReady = true;
                if (this.OnServiceReady.IsNotNull())
                {
                    this.OnServiceReady(this);
                }
            }
            catch (Exception ex)
            {
                if (this.OnServiceFailed.IsNotNull())
                {
                    this.OnServiceFailed(this, 37, 999, ex.Message);
                }
            }
        }

        /// <summary>
        /// Fetched in Awake from a component on the same game object.
        /// </summary>
        private NetworkDiscovery networkDiscovery;
        /// <summary>
        /// Guards StartDiscovery against repeat calls and keeps the CheckActiveSessions loop
        /// running.
        /// </summary>
        private bool discoveryStarted;

        public void StartDiscovery(string discoveryName, string discoveryStatus, string serialNumber)
        {
            if (this.discoveryStarted)
                return;

            // We have to do this before setting address
            // so we dont broadcast an (empty) specific address.
            this.networkAddress = NetUtils.GetLocalIPAddress();


            // Fixed widths for the fields of the ':'-joined broadcast. PadRight only lengthens, so
            // a value longer than its width is kept whole and shifts the later fields. For
            // example, port 7777 becomes "7777 ". When nothing overflows, the string is 195
            // characters plus 4 colons, 199 in all.
            int padding = 20;
            int portPadding = 5;
            int discoveryNamePadding = 30;
            int discoveryStatusPadding = 20;
            int discoverySerialPadding = 120;

            this.networkDiscovery.broadcastData = string.Format("{0}:{1}:{2}:{3}:{4}"
                , this.networkAddress
                .PadRight(padding, ' ')
                , networkPort.ToString().PadRight(portPadding, ' ')
                , discoveryName.PadRight(discoveryNamePadding, ' ')
                , discoveryStatus.PadRight(discoveryStatusPadding, ' ')
                , serialNumber.PadRight(discoverySerialPadding, ' ')
            );

            logger.Log(this.logTag, string.Format("Starting discovery with discovery message [{0}]", this.networkDiscovery.broadcastData));
            this.networkDiscovery.Initialize();
            // A client listens for announcements, and any other mode broadcasts them.
            if (this._networkMode == NETWORK_MODE.CLIENT)
                networkDiscovery.StartAsClient();
            else
                networkDiscovery.StartAsServer();

            this.discoveryStarted = true;


            this.coroutineService.StartCoroutine(this, CheckActiveSessions());
        }

        /// <summary>
        /// Every 2 seconds, drops sessions not refreshed within one broadcast interval, which is
        /// given in milliseconds and converted to seconds. With an interval of 1000 and
        /// LastTimeStamp 10.0, the session is removed once Time.time passes 11.0. The do-while runs
        /// the body at least once and exits after StopDiscovery clears discoveryStarted.
        /// </summary>
        private IEnumerator<float> CheckActiveSessions()
        {
            do
            {
                // Works on a snapshot, so removing entries from Sessions below does not disturb
                // the enumeration.
                List<SimulatorNetSession> ses = this.Sessions.Values.ToList();
                List<string> deletedAddress = new List<string>();
                List<string> deletedKeys = new List<string>();
                for (int i = 0; i < ses.Count; i++)
                {
                    if (ses[i].LastTimeStamp + this.networkDiscovery.broadcastInterval / 1000f < Time.time)
                    {
                        deletedAddress.Add(ses[i].Address);
                        // Rebuilt the same way AddSimulationSession builds its key, so Remove hits
                        // the stored entry.
                        deletedKeys.Add(ses[i].Address + ses[i].Port);
                    }
                }

                if (deletedAddress.Count > 0)
                {
                    for (int i = 0; i < deletedAddress.Count; i++)
                    {
                        this.Sessions.Remove(deletedKeys[i]);
                        if (this.OnSimulationSessionDeleted.IsNotNull())
                            this.OnSimulationSessionDeleted(deletedAddress[i]);
                    }
                }


                yield return CoroutineUtils.WaitForSeconds(2);
            } while (this.discoveryStarted);
        }

        /// <summary>
        /// Clears the sessions without raising OnSimulationSessionDeleted; the pruning coroutine
        /// ends at its next check of discoveryStarted.
        /// </summary>
        public void StopDiscovery()
        {
            logger.Log(this.logTag, "Stop discovery");
            if (this.discoveryStarted)
            {
                this.discoveryStarted = false;
                this.Sessions.Clear();
                this.networkDiscovery.StopBroadcast();
            }
        }

        /// <summary>
        /// The key joins address and port with no separator. A repeat announcement replaces the
        /// entry and refreshes its timestamp, so pruning keeps it. Only the first announcement is
        /// logged, but the event fires on every call.
        /// </summary>
        public void AddSimulationSession(SimulatorNetSession netSession)
        {
            var key = netSession.Address + netSession.Port;
            if (!Sessions.ContainsKey(key))
                logger.Log(this.logTag, string.Format("Added simulator session [{0}]", netSession));
            netSession.LastTimeStamp = Time.time;
            Sessions[key] = netSession;

            // trigger event in GUI Event/State machine
            if (OnSimulationSessionReceived.IsNotNull())
                OnSimulationSessionReceived(netSession, Sessions);
        }

        public void StartNetwork()
        {
            this.StartNetwork(this._networkMode);
        }

        /// <summary>
        /// Any mode other than HOST starts a client. A host binds the server to networkAddress,
        /// which SetSimulationAddress may have changed. The mode passed here does not update
        /// _networkMode, which StopNetwork and IsHost read.
        /// </summary>
        public void StartNetwork(NETWORK_MODE mode)
        {
            if (mode == NETWORK_MODE.HOST)
            {
                logger.Log(this.logTag, "StartNetwork -> Starting HOST node");
                this.serverBindToIP = true;
                this.serverBindAddress = networkAddress;

                this.RegisterGameObjects(StartHost);
            }
            else
            {
                logger.Log(this.logTag, string.Format("StartNetwork -> Starting CLIENT node [{0}]", networkAddress));
                // set clienthas been stopped true;
                this._clientHasBeenStoped = false;
                this.RegisterGameObjects(StartClient);
            }
        }

        public void StopNetwork()
        {
            if (this._networkMode == NETWORK_MODE.HOST)
            {
                logger.Log(this.logTag, "StopNetwork -> Stop HOST node");
                base.StopHost();
            }
            else
            {
                logger.Log(this.logTag, "StopNetwork -> Stop CLIENT node");
                if (!this._clientHasBeenStoped)
                    base.StopClient();
            }

            // Uses the MonoBehaviour's own StartCoroutine, not the coroutine service.
            StartCoroutine(this.CleanUp());
        }

        public void SetSimulationAddress(string host, string port)
        {
            // int.Parse throws on a non-numeric port, whereas SetNetworkInfo falls back to a
            // default.
            this.networkPort = int.Parse(port);
            this.networkAddress = host;
            _context.SetVariableValue("Remote_IP", host); // the simulator this station joins (its replays, its UDP messages)
        }

        public void SetSimulationScene(string scene)
        {
            // The base NetworkManager switches to this scene when the network starts.
            this.onlineScene = scene;
        }

        /// <summary>
        /// The mode name is upper-cased, so "host" maps to HOST; an unknown name throws, and
        /// GlobalInitialization catches it. A missing or unparsable port becomes 7777.
        /// </summary>
        private void SetNetworkInfo()
        {
            string netMode = this._configuration.GetStrValue("Configuration_NetMode").ToUpper();
            this._networkMode = (NETWORK_MODE)Enum.Parse(typeof(NETWORK_MODE), netMode);

            this.networkAddress = NetUtils.GetLocalIPAddress();
            string port = this._configuration.GetStrValue("Configuration_NetPort");
            int outPort;
            if (int.TryParse(port, out outPort))
                this.networkPort = outPort;
            else
                this.networkPort = 7777;

            logger.Log(this.logTag, string.Format("NetworkManager set address to [{0}:{1}]", networkAddress, networkPort));
        }

        public bool IsClient()
        {
            return this.NetworkMode == NETWORK_MODE.CLIENT;
        }

        public bool IsHost()
        {
            return this.NetworkMode == NETWORK_MODE.HOST;
        }

        public GameObject GetRegisteredGameObject(NetworkHash128 id)
        {
            // Returns null when no registered prefab has this asset id.
            return this.spawnPrefabs.FirstOrDefault(p => p.GetComponent<NetworkIdentity>().assetId.Equals(id));
        }

        public GameObject GetRegisteredGameObject(string name)
        {
            // A component's name is its game object's name, so this matches prefabs by object
            // name.
            return this.spawnPrefabs.FirstOrDefault(p => p.GetComponent<NetworkIdentity>().name.Equals(name));
        }

        #endregion

        #region Awake override

        // We override the awake so we initialize the dictionary and also getting the network discovery before the base awake gets called
        // This is necessary in order to setup the network manager when booting the simulator.
        // https://forum.unity3d.com/threads/why-the-network-manager-is-not-able-to-connect-to-server.428341/
        private void Awake()
        {
            // The capacity of 3 is only an initial size; the dictionary grows as needed.
            this.Sessions = new Dictionary<string, SimulatorNetSession>(3);
            this.networkDiscovery = this.GetComponent<NetworkDiscovery>();

            // Unity calls only this class's Awake, so the base's non-public Awake is located by
            // reflection and run after the fields above are set; if it is not found, the base
            // setup is skipped silently.
            var type = typeof(NetworkManager);
            MethodInfo methodInfo = type.GetMethod("Awake", BindingFlags.NonPublic | BindingFlags.Instance);
            if (methodInfo != null)
                methodInfo.Invoke(this, null);
        }

        #endregion

        #region MonoBehaviour functions
        private void OnDestroy()
        {
            // The null check skips closing when GlobalInitialization never opened UDP, or when it
            // has already been closed.
            if (this.udpClient != null)
                CloseUdpCommunication();

            // delete the observers so the event triggers doesnt get called (it brings an unity crash)
            NetworkManager.Shutdown();
        }

        /// <summary>
        /// Waits a frame, collects garbage, waits for unused assets to unload, then collects again,
        /// so memory released by stopping the network is reclaimed.
        /// </summary>
        private IEnumerator CleanUp()
        {
            yield return null;
            System.GC.Collect();
            yield return Resources.UnloadUnusedAssets();
            System.GC.Collect();
            yield return null;
        }
        #endregion
    }
}
