using System.Collections.Generic;
using UnityEngine.Networking;

// The project's simple network messages: no payload, one value, or an error id. UNet serializes public fields.
namespace TellaDor.Services.Network.Messages
{
    public class EmptyNetMessage : BaseNetMessage
    {
    }

    public class IntNetMessage : BaseNetMessage
    {
        public int value;

        public IntNetMessage() { }

        public IntNetMessage(int value) { this.value = value; }
    }

    public class FloatNetMessage : BaseNetMessage
    {
        public float value;

        public FloatNetMessage() { }

        public FloatNetMessage(float value) { this.value = value; }
    }

    public class SingleBoolNetMessage : BaseNetMessage
    {
        public bool value;

        public SingleBoolNetMessage() { }

        public SingleBoolNetMessage(bool value) { this.value = value; }
    }

    public class ErrorNetMessage : BaseNetMessage
    {
        public NetError errorId;

        public ErrorNetMessage() { }

        public ErrorNetMessage(NetError errorId) { this.errorId = errorId; }
    }

    public class CrossingSpawnDistanceNetMessage : BaseNetMessage
    {
        public float distance;

        public CrossingSpawnDistanceNetMessage() { }

        public CrossingSpawnDistanceNetMessage(float distance) { this.distance = distance; }
    }

    public class NetIdentityNetMessage : BaseNetMessage
    {
        public NetworkInstanceId instanceId;

        public NetIdentityNetMessage() { }

        public NetIdentityNetMessage(NetworkInstanceId instanceId) { this.instanceId = instanceId; }
    }

    public class DestroyRequestNetMessage : BaseNetMessage
    {
        public NetworkIdentity identity;

        public DestroyRequestNetMessage() { }

        public DestroyRequestNetMessage(NetworkIdentity identity) { this.identity = identity; }
    }

    public class SpawnRequestNetMessage : BaseNetMessage
    {
        public int requestId;
        public string assetName;
        public NetworkHash128 assetId;

        public SpawnRequestNetMessage() { }

        public SpawnRequestNetMessage(int requestId, string assetName, NetworkHash128 assetId)
        {
            this.requestId = requestId;
            this.assetName = assetName;
            this.assetId = assetId;
        }
    }

    public class SpawnResponseNetMessage : BaseNetMessage
    {
        public int requestId;
        public NetworkInstanceId instanceId;

        public SpawnResponseNetMessage() { }

        public SpawnResponseNetMessage(int requestId, NetworkInstanceId instanceId)
        {
            this.requestId = requestId;
            this.instanceId = instanceId;
        }
    }
}
