using System.Collections.Generic;
using System.Threading;
using UnityEngine.Networking;

// The project's network message plumbing used by NetworkMessageService: the message base (a UNet MessageBase),
// the id of one registered client handler, the typed handler delegate and the records of registered and pending handlers.
namespace TellaDor.Services.Network.Messages
{
    public class BaseNetMessage : MessageBase
    {
    }

    public delegate void NetMessageDelegate<T>(T message) where T : BaseNetMessage;

    public delegate void ExerciseDataReceived(IExerciseConfiguration exerciseConfiguration, Dictionary<string, string> exerciseParameters);

    public interface IExerciseDataEvent
    {
        event ExerciseDataReceived OnExerciseDataReceived;
    }

    /// <summary>Identity of one registered client handler; every Create() gives a new one.</summary>
    public sealed class NetworkMessageID
    {
        private static int lastId;

        public int Value { get; private set; }

        private NetworkMessageID(int value)
        {
            Value = value;
        }

        public static NetworkMessageID Create()
        {
            return new NetworkMessageID(Interlocked.Increment(ref lastId));
        }

        public override bool Equals(object obj)
        {
            NetworkMessageID other = obj as NetworkMessageID;
            return other != null && other.Value == Value;
        }

        public override int GetHashCode()
        {
            return Value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    public class RegisteredHandler
    {
        public NetworkMessageID MessageId { get; private set; }
        public NetMessageDelegate<BaseNetMessage> Callback { get; private set; }

        public RegisteredHandler(NetworkMessageID messageId, NetMessageDelegate<BaseNetMessage> callback)
        {
            MessageId = messageId;
            Callback = callback;
        }
    }

    /// <summary>A handler asked for before the connection existed, registered once it does.</summary>
    public class UnregisterMessage
    {
        public NETWORK_MODE Mode { get; private set; }
        public NetworkMessageID Id { get; private set; }
        public NetMessageType MessageType { get; private set; }
        public NetworkMessageDelegate NetDelegate { get; private set; }

        public UnregisterMessage(NETWORK_MODE mode, NetworkMessageID id, NetMessageType messageType, NetworkMessageDelegate netDelegate)
        {
            Mode = mode;
            Id = id;
            MessageType = messageType;
            NetDelegate = netDelegate;
        }
    }

    public enum NetError
    {
        BREAKDOWN,
        ENVIRONMENT,
        PASSENGERS,
        TRAFFIC,
        TRAFFIC_ENTITIES
    }
}
