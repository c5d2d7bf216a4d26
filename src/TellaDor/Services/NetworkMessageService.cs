/*
 * Routes typed network messages between a client connection and the host through
 * UnityEngine.Networking. On the client side, each message type gets a list of callbacks in
 * clientHandlers, each tagged with a NetworkMessageID for later removal. A single low-level
 * handler per type reads the payload and passes it to every callback in that list. Registrations
 * made while netService is not connected are queued and installed when a client connects. Starting
 * the host registers the exercise-parameter, client-not-ready and error handlers, and stopping it
 * clears both handler maps. GlobalInitialization has to run first, since it hooks the netService
 * events and creates the logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;
using TellaDor.Log;
using TellaDor.Services.Network.Messages;

namespace TellaDor.Services {
  public class NetworkMessageService : MonoBehaviour, INetworkMessageService, IGlobalService, IExerciseDataEvent {
    [Inject]
    private INetworkService netService;
    [Inject]
    private IContextService context;

    private readonly string logTag = "Network Message Service";


    /// <summary>
    /// Id of the current EXERCISE_PARAMETERS callback, kept so a new request replaces the old
    /// callback instead of stacking another one.
    /// </summary>
    private NetworkMessageID exerciseParametersMessageID;

    [Inject]
    private IGUIService guiService;

    /// <summary>
    /// Registrations attempted while not connected, tagged CLIENT or HOST and installed by
    /// ApplyUnregisteredMessages when a client connects.
    /// </summary>
    private List<UnregisterMessage> unregisteredMessages = new List<UnregisterMessage>();

    /// <summary>
    /// A type's key stays present while its list is empty, until UnRegisterTypeHandler removes it;
    /// the key's presence is what decides whether a low-level handler already exists.
    /// </summary>
    public Dictionary<NetMessageType, List<RegisteredHandler>> clientHandlers = new Dictionary<NetMessageType, List<RegisteredHandler>>();
    /// <summary>
    /// Holds one delegate per type, so a later registration for the same type overwrites the
    /// earlier one.
    /// </summary>
    public Dictionary<NetMessageType, NetworkMessageDelegate> serverHandlers = new Dictionary<NetMessageType, NetworkMessageDelegate>();

    public string ServiceName {
      get { return GetType().ToString(); }
    }

    public bool IsServiceReady { get; private set; }
    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;
    public event ExerciseDataReceived OnExerciseDataReceived;

    /// <summary>
    /// Events are wired before IsServiceReady is set and OnServiceReady is raised, so listeners
    /// reacting to readiness find the service hooked up.
    /// </summary>
    public void GlobalInitialization() {
      Initialize();
      IsServiceReady = true;

      if (ObjectUtil.IsNotNull(OnServiceReady))
        OnServiceReady(this);
    }

    void Initialize() {
      InitLog();
      netService.OnClientConnected += OnClientConnected;
      netService.OnHostStarted += OnHostStarted;
      netService.OnHostStopped += OnHostStopped;
    }

    public void Dispose() {
      netService.OnClientConnected -= OnClientConnected;
      netService.OnHostStarted -= OnHostStarted;
      netService.OnHostStopped -= OnHostStopped;
    }

    void OnHostStarted() {
      RegisterServerMessageHandler(NetMessageType.EXERCISE_PARAMETERS_REQUEST, SendExerciseConfiguration);
      RegisterServerMessageHandler(NetMessageType.CLIENT_NOT_READY, OnClientNotReady);

      RegisterErrorMessage();
    }

    void OnHostStopped() {
      UnRegisterErrorMessage();

			serverHandlers.Clear();
			clientHandlers.Clear();
    }

    /// <summary>
    /// Replies only to the requesting connection, with the context's current configuration and
    /// modified parameters.
    /// </summary>
    void SendExerciseConfiguration(NetworkMessage msg) {
      var message = new ExerciseParametersNetMessage(context.CurrentExerciseConfiguration, context.ModifiedExerciseParameteres);

      ServerSendMessageToClient(msg.conn, NetMessageType.EXERCISE_PARAMETERS, message);
    }

    /// <summary>
    /// In CLIENT mode, setting the event to null discards earlier subscribers, and the previous
    /// EXERCISE_PARAMETERS registration is swapped for a new one. The request is sent in any mode,
    /// but it is dropped while not connected.
    /// </summary>
    public void RequestExerciseConfiguration(ExerciseDataReceived callback) {
      if (netService.NetworkMode == NETWORK_MODE.CLIENT) {
        OnExerciseDataReceived = null;
        OnExerciseDataReceived += callback;

        if (ObjectUtil.IsNotNull(exerciseParametersMessageID))
          UnRegisterClientMessageHandler(exerciseParametersMessageID);

        exerciseParametersMessageID =
          this.RegisterClientMessageHandler<ExerciseParametersNetMessage>(NetMessageType.EXERCISE_PARAMETERS, OnExerciseReceived);
      }

      ClientSendMessageToServer(NetMessageType.EXERCISE_PARAMETERS_REQUEST);
    }

    void OnClientNotReady(NetworkMessage msg) {
      NetworkServer.SetClientNotReady(msg.conn);
    }

    void OnClientConnected(NetworkConnection conn) {
      // Queued registrations go onto the new connection first, then the error handlers are
      // registered again.
      ApplyUnregisteredMessages();
      RegisterErrorMessage();
    }

    void OnExerciseReceived(BaseNetMessage message) {
      logger.Log(logTag, string.Format("OnExerciseParameterMessageHandler [{0}]", message.GetHashCode()));
      var exerciseMessage = message as ExerciseParametersNetMessage;

      if (OnExerciseDataReceived != null)
        OnExerciseDataReceived(exerciseMessage.ExerciseConfiguration, exerciseMessage.ExerciseParameters);

      // The client is marked ready even when no callback is subscribed.
      netService.IsClientReady = true;
    }

    void ApplyUnregisteredMessages() {
      foreach (var unregisteredMessage in unregisteredMessages) {
        if (unregisteredMessage.Mode.Equals(NETWORK_MODE.CLIENT)) {
          // Queued client entries are installed only if their type still has a key in
          // clientHandlers, so types removed while offline are skipped; queued server entries are
          // always installed.
          if (NetMessageAlreadyRegistered(unregisteredMessage.MessageType))
            RegisterClientMessageHandler(unregisteredMessage.MessageType, unregisteredMessage.NetDelegate, unregisteredMessage.Id);
        }
        else RegisterServerMessageHandler(unregisteredMessage.MessageType, unregisteredMessage.NetDelegate);
      }
    }	

		/// <summary>
		/// Removes every client callback without per-call cleanup, then drops all empty types in
		/// one pass; ToList copies each list because removal changes it during enumeration.
		/// </summary>
		public void UnregisterRemainingMessages() {
			foreach (var handler in clientHandlers.Keys) {
				foreach (var message in clientHandlers[handler].ToList())
					UnRegisterClientMessageHandler(message.MessageId, false);
			}

			UnRegisterTypeHandler();
		}

    #region Client Messages
    public void ClientSendMessageToServer(NetMessageType type) {
      ClientSendMessageToServer(type, new EmptyNetMessage());
    }

    /// <summary>
    /// Sends nothing and reports nothing when not connected.
    /// </summary>
    public void ClientSendMessageToServer(NetMessageType type, BaseNetMessage message) {
      if (!netService.IsConnected())
        return;

      netService.Connection.Send((short)type, message);
    }

    /// <summary>
    /// Only the first registration for a type installs a low-level handler. For example, two
    /// registrations for PI_ERROR share one network handler and both callbacks run, while each gets
    /// its own id.
    /// </summary>
    public NetworkMessageID RegisterClientMessageHandler<T>(NetMessageType type, NetMessageDelegate<BaseNetMessage> callback) where T:BaseNetMessage, new() {
      var id = NetworkMessageID.Create();
      var registered = NetMessageAlreadyRegistered(type);

      AddHandler(type, new RegisteredHandler(id, callback));

      if (registered)
        return id;

      RegisterClientMessageHandler(type, ClientReceiveMessage<T>(type), id);

      return id;
    }

    public void UnRegisterClientMessageHandler(NetworkMessageID id) {
      UnRegisterClientMessageHandler(id, true);
    }

    /// <summary>
    /// Searches every type for the id. With cleanUp set, any type whose list became empty is
    /// removed and its connection handler unregistered.
    /// </summary>
    void UnRegisterClientMessageHandler(NetworkMessageID id, bool cleanUp) {
      // Only the list contents change inside this loop, not the dictionary's keys, so enumerating
      // Keys stays valid.
      foreach (var type in clientHandlers.Keys) {
        UnRegisterClientMessageHandler(type, id);
      }

      if(cleanUp)
        UnRegisterTypeHandler();
    }

    void UnRegisterClientMessageHandler(NetMessageType type, NetworkMessageID id) {
      if (!NetMessageAlreadyRegistered(type))
        return;

      var handler = clientHandlers[type].FirstOrDefault(t => t.MessageId.Equals(id));

      if (ObjectUtil.IsNotNull(handler)) {
        clientHandlers[type].Remove(handler);
      }
    }

    void UnRegisterTypeHandler() {
      // Empty types are collected into a list first, because removing keys while enumerating the
      // dictionary would throw.
      var removable =
        clientHandlers.Keys.Where(messageType => !clientHandlers[messageType].Any()).ToList();

      foreach (var type in removable) {
        clientHandlers.Remove(type);

        // When offline, only the bookkeeping is removed.
        if (netService.IsConnected())
          netService.Connection.UnregisterHandler((short)type);
      }
    }

    NetworkMessageDelegate ClientReceiveMessage<T>(NetMessageType netMessageType) where T : BaseNetMessage, new() {
      // The closure captures the type; the payload is read once as T and the same instance goes to
      // every callback currently in the list.
      return (msg => {
        var netmsg = msg.ReadMessage<T>();

        foreach (var handler in clientHandlers[netMessageType]) {
          handler.Callback(netmsg);
        }
      });
    }

    void RegisterClientMessageHandler(NetMessageType type, NetworkMessageDelegate callback, NetworkMessageID id) {
      if (!netService.IsConnected()) {
        // Queued as a CLIENT entry keeping the caller's id, so the replayed handler matches the
        // callbacks already stored under that type.
        unregisteredMessages.Add(new UnregisterMessage(NETWORK_MODE.CLIENT, id, type, callback));
        return;
      }

      netService.Connection.RegisterHandler((short)type, callback);
    }

    void AddHandler(NetMessageType type, RegisteredHandler handler) {
      if (!NetMessageAlreadyRegistered(type))
        clientHandlers[type] = new List<RegisteredHandler>();

      clientHandlers[type].Add(handler);
    }

    bool NetMessageAlreadyRegistered(NetMessageType type) {
      return clientHandlers.ContainsKey(type);
    }

    #endregion

    #region Server Messages

    public void ServerSendMessageToAll(NetMessageType type, BaseNetMessage message) {
      SendToAll(type, message);
    }

    public void ServerSendMessageToClient(NetworkConnection client, NetMessageType type, BaseNetMessage message) {
      // A null connection is ignored instead of sent to.
      if (ObjectUtil.IsNull(client) || ObjectUtil.IsNull(client.connectionId))
        return;

      NetworkServer.SendToClient(client.connectionId, (short)type, message);
    }

    public void ServerSendMessageToOthers(NetMessageType type, BaseNetMessage message) {
      // netService.Connection is excluded from the recipients.
      SendToOthers(type, message, netService.Connection);
    }

    public void RegisterServerMessageHandler(NetMessageType type, NetworkMessageDelegate callback) {
      // Queued as a HOST entry with a fresh id while not connected; otherwise it is recorded and
      // registered, replacing any handler for that type.
      if (!netService.IsConnected()) {
        unregisteredMessages.Add(new UnregisterMessage(NETWORK_MODE.HOST, NetworkMessageID.Create(), type, callback));
        return;
      }

      serverHandlers[type] = callback;
      NetworkServer.RegisterHandler((short)type, callback);
    }

    public void UnRegisterServerMessageHandler(NetMessageType type) {
      // Only types recorded in serverHandlers are unregistered from NetworkServer.
      if (!serverHandlers.ContainsKey(type))
        return;

      serverHandlers.Remove(type);
      NetworkServer.UnregisterHandler((short)type);
    }

	    #region Server Broadcast

    /// <summary>
    /// Makes the host relay each received T of this type unchanged to every connection, sender
    /// included.
    /// </summary>
    public void RegisterServerBroadcastAll<T>(NetMessageType netMessageType) where T : BaseNetMessage, new() {
      RegisterServerMessageHandler(netMessageType, ServerToAll<T>(netMessageType));
    }

    /// <summary>
    /// Like the broadcast-all relay, but the sending connection is skipped.
    /// </summary>
    public void RegisterServerBroadcastOthers<T>(NetMessageType netMessageType) where T : BaseNetMessage, new() {
      RegisterServerMessageHandler(netMessageType, ServerToOthers<T>(netMessageType));
    }

    NetworkMessageDelegate ServerToAll<T>(NetMessageType netMessageType) where T:BaseNetMessage, new() {
      return (msg => {
        SendToAll(netMessageType, msg.ReadMessage<T>());
      });
    }

    NetworkMessageDelegate ServerToOthers<T>(NetMessageType netMessageType) where T : BaseNetMessage, new() {
      return (msg => {
        SendToOthers(netMessageType, msg.ReadMessage<T>(), msg.conn);
      });
    }

    #endregion

    static void SendToAll(NetMessageType type, BaseNetMessage message) {
      NetworkServer.SendToAll((short)type, message);
    }

    void SendToOthers(NetMessageType netMessageType, BaseNetMessage msg, NetworkConnection conn) {
      foreach (var con in NetworkServer.connections) {
        // NetworkServer.connections can hold null slots; ServerSendMessageToClient ignores those.
        if (con == conn)
          continue;

        ServerSendMessageToClient(con, netMessageType, msg);
      }
    }

    #endregion

    #region Error messages

    public event Action<NetError> onNetError;

    void RegisterErrorMessage() {
      // On the host, PI_ERROR from one client is relayed to the others. On the client, any
      // previous NetOnError registration is removed first, so each call leaves exactly one.
      RegisterServerBroadcastOthers<ErrorNetMessage>(NetMessageType.PI_ERROR);
      if (ObjectUtil.IsNotNull(errorMessage))
        UnRegisterClientMessageHandler(errorMessage);
      errorMessage = this.RegisterClientMessageHandler<ErrorNetMessage>(NetMessageType.PI_ERROR, NetOnError);
    }

    void UnRegisterErrorMessage() {
      UnRegisterServerMessageHandler(NetMessageType.PI_ERROR);
      UnRegisterClientMessageHandler(errorMessage);
    }

    /// <summary>
    /// The popup is shown before onNetError is raised with the received error id.
    /// </summary>
    void NetOnError(BaseNetMessage netmsg) {
      var msg = netmsg as ErrorNetMessage;

      guiService.ShowConfigurationNoAvailablePopup();

      if (ObjectUtil.IsNotNull(onNetError))
        onNetError(msg.errorId);
    }

    /// <summary>
    /// The host relays this to the other clients, not back to the sender.
    /// </summary>
    public void ClientSendErrorMessage(NetError errorId) {
      ClientSendMessageToServer(NetMessageType.PI_ERROR, new ErrorNetMessage(errorId));
    }
    #endregion

    /// <summary>
    /// Id of the current NetOnError registration, reused by RegisterErrorMessage and
    /// UnRegisterErrorMessage.
    /// </summary>
    NetworkMessageID errorMessage;
    IExtendedLogger logger;

    private void InitLog() {
      logger = Singleton<LogManager>.Instance.GetLogger();
    }
  }
}
