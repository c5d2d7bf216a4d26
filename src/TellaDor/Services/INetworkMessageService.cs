using System;
using TellaDor.Services.Network.Messages;
using UnityEngine.Networking;

// The project's network message service (NetworkMessageService): typed messages between the simulator (server) and
// the instructor station (client), with handlers registered per message type.
namespace TellaDor.Services
{
    public interface INetworkMessageService : IGlobalService
    {
        event Action<NetError> onNetError;

        void RequestExerciseConfiguration(ExerciseDataReceived callback);
        void UnregisterRemainingMessages();

        void ClientSendMessageToServer(NetMessageType type);
        void ClientSendMessageToServer(NetMessageType type, BaseNetMessage message);
        NetworkMessageID RegisterClientMessageHandler<T>(NetMessageType type, NetMessageDelegate<BaseNetMessage> callback) where T : BaseNetMessage, new();
        void UnRegisterClientMessageHandler(NetworkMessageID id);
        void ClientSendErrorMessage(NetError errorId);

        void ServerSendMessageToAll(NetMessageType type, BaseNetMessage message);
        void ServerSendMessageToClient(NetworkConnection client, NetMessageType type, BaseNetMessage message);
        void ServerSendMessageToOthers(NetMessageType type, BaseNetMessage message);
        void RegisterServerMessageHandler(NetMessageType type, NetworkMessageDelegate callback);
        void UnRegisterServerMessageHandler(NetMessageType type);
        void RegisterServerBroadcastAll<T>(NetMessageType netMessageType) where T : BaseNetMessage, new();
        void RegisterServerBroadcastOthers<T>(NetMessageType netMessageType) where T : BaseNetMessage, new();
    }
}
