using System.Collections.Generic;
using UnityEngine.Networking;

// The project's simple network messages: no payload, one value, or an error id; each writes and reads its own fields.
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

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(value);
        }

        public override void Deserialize(NetworkReader reader)
        {
            value = reader.ReadInt32();
        }
    }

    public class FloatNetMessage : BaseNetMessage
    {
        public float value;

        public FloatNetMessage() { }

        public FloatNetMessage(float value) { this.value = value; }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(value);
        }

        public override void Deserialize(NetworkReader reader)
        {
            value = reader.ReadSingle();
        }
    }

    public class SingleBoolNetMessage : BaseNetMessage
    {
        public bool value;

        public SingleBoolNetMessage() { }

        public SingleBoolNetMessage(bool value) { this.value = value; }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(value);
        }

        public override void Deserialize(NetworkReader reader)
        {
            value = reader.ReadBoolean();
        }
    }

    public class ErrorNetMessage : BaseNetMessage
    {
        public NetError errorId;

        public ErrorNetMessage() { }

        public ErrorNetMessage(NetError errorId) { this.errorId = errorId; }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write((int)errorId);
        }

        public override void Deserialize(NetworkReader reader)
        {
            errorId = (NetError)reader.ReadInt32();
        }
    }

    public class CrossingSpawnDistanceNetMessage : BaseNetMessage
    {
        public float distance;

        public CrossingSpawnDistanceNetMessage() { }

        public CrossingSpawnDistanceNetMessage(float distance) { this.distance = distance; }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(distance);
        }

        public override void Deserialize(NetworkReader reader)
        {
            distance = reader.ReadSingle();
        }
    }

    public class NetIdentityNetMessage : BaseNetMessage
    {
        public NetworkInstanceId instanceId;

        public NetIdentityNetMessage() { }

        public NetIdentityNetMessage(NetworkInstanceId instanceId) { this.instanceId = instanceId; }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(instanceId);
        }

        public override void Deserialize(NetworkReader reader)
        {
            instanceId = reader.ReadNetworkId();
        }
    }

    public class DestroyRequestNetMessage : BaseNetMessage
    {
        public NetworkIdentity identity;

        public DestroyRequestNetMessage() { }

        public DestroyRequestNetMessage(NetworkIdentity identity) { this.identity = identity; }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(identity.netId);
        }

        public override void Deserialize(NetworkReader reader)
        {
            // As UNet reads a NetworkIdentity: by its net id among the spawned objects.
            UnityEngine.GameObject go = ClientScene.FindLocalObject(reader.ReadNetworkId());
            identity = go == null ? null : go.GetComponent<NetworkIdentity>();
        }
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

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(requestId);
            writer.Write(assetName);
            writer.Write(assetId);
        }

        public override void Deserialize(NetworkReader reader)
        {
            requestId = reader.ReadInt32();
            assetName = reader.ReadString();
            assetId = reader.ReadNetworkHash128();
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

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(requestId);
            writer.Write(instanceId);
        }

        public override void Deserialize(NetworkReader reader)
        {
            requestId = reader.ReadInt32();
            instanceId = reader.ReadNetworkId();
        }
    }
}
