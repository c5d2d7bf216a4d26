// Stand-in for Unity (UnityEngine.Networking, legacy UNet): messages, the message delegate and the Command/ClientRpc attributes.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Networking
{
    // A message that does not write itself sends its public fields in declaration order, as UNet's weaver makes it do.
    public abstract class MessageBase
    {
        public virtual void Deserialize(NetworkReader reader) => WeavedFields.Read(reader, this);
        public virtual void Serialize(NetworkWriter writer) => WeavedFields.Write(writer, this);
    }

    // The fields the weaver serializes: numbers, bools, strings, enums (as int), net and asset ids, a NetworkIdentity
    // (by its net id), lists of these, and classes made of these.
    internal static class WeavedFields
    {
        private static FieldInfo[] Fields(object o) =>
            o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).OrderBy(f => f.MetadataToken).ToArray();

        internal static void Write(NetworkWriter writer, object o)
        {
            foreach (FieldInfo f in Fields(o))
                WriteValue(writer, f.FieldType, f.GetValue(o));
        }

        internal static void Read(NetworkReader reader, object o)
        {
            foreach (FieldInfo f in Fields(o))
                f.SetValue(o, ReadValue(reader, f.FieldType));
        }

        private static void WriteValue(NetworkWriter writer, Type t, object v)
        {
            if (t.IsEnum || t == typeof(int)) writer.Write(Convert.ToInt32(v));
            else if (t == typeof(float)) writer.Write((float)v);
            else if (t == typeof(bool)) writer.Write((bool)v);
            else if (t == typeof(string)) writer.Write((string)v);
            else if (t == typeof(NetworkInstanceId)) writer.Write((NetworkInstanceId)v);
            else if (t == typeof(NetworkHash128)) writer.Write((NetworkHash128)v);
            else if (t == typeof(NetworkIdentity)) writer.Write(((NetworkIdentity)v).netId);
            else if (v is IList list)
            {
                writer.Write(list.Count);
                foreach (object item in list)
                    WriteValue(writer, t.GetGenericArguments()[0], item);
            }
            else Write(writer, v);
        }

        private static object ReadValue(NetworkReader reader, Type t)
        {
            if (t.IsEnum) return Enum.ToObject(t, reader.ReadInt32());
            if (t == typeof(int)) return reader.ReadInt32();
            if (t == typeof(float)) return reader.ReadSingle();
            if (t == typeof(bool)) return reader.ReadBoolean();
            if (t == typeof(string)) return reader.ReadString();
            if (t == typeof(NetworkInstanceId)) return reader.ReadNetworkId();
            if (t == typeof(NetworkHash128)) return reader.ReadNetworkHash128();
            if (t == typeof(NetworkIdentity))
            {
                GameObject go = ClientScene.FindLocalObject(reader.ReadNetworkId());
                return go == null ? null : go.GetComponent<NetworkIdentity>();
            }
            object o = Activator.CreateInstance(t);
            if (o is IList list)
            {
                for (int n = reader.ReadInt32(); n > 0; n--)
                    list.Add(ReadValue(reader, t.GetGenericArguments()[0]));
                return o;
            }
            Read(reader, o);
            return o;
        }
    }

    public class NetworkMessage
    {
        public short msgType;
        public NetworkConnection conn;
        public NetworkReader reader;
        public int channelId;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            TMsg msg = new TMsg();
            msg.Deserialize(reader);
            return msg;
        }

        public void ReadMessage<TMsg>(TMsg msg) where TMsg : MessageBase
        {
            msg.Deserialize(reader);
        }
    }

    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
        public int channel = 0;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
        public int channel = 0;
    }

    internal class ObjectSpawnMessage : MessageBase
    {
        public NetworkInstanceId netId;
        public NetworkHash128 assetId;
        public Vector3 position;
        public Quaternion rotation;

        public override void Serialize(NetworkWriter writer) { writer.Write(netId); writer.Write(assetId); writer.Write(position); writer.Write(rotation); }

        public override void Deserialize(NetworkReader reader)
        {
            netId = reader.ReadNetworkId();
            assetId = reader.ReadNetworkHash128();
            position = reader.ReadVector3();
            rotation = reader.ReadQuaternion();
        }
    }

    internal class ObjectDestroyMessage : MessageBase
    {
        public NetworkInstanceId netId;
    }

    internal class ClientAuthorityMessage : MessageBase
    {
        public NetworkInstanceId netId;
        public bool authority;
    }
}
