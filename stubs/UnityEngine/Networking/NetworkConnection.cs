// Stand-in for Unity (UnityEngine.Networking, legacy UNet): connections and their transport. A client of another
// process (or another client of this one) is joined by a TCP socket on this machine, each packet framed as
// [int length][byte channel][bytes]; the host's own client by an in-process queue. Both are read when the transport is
// pumped (each frame, by NetworkManager/NetworkDiscovery), so a reply arrives a frame later as on a network.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace UnityEngine.Networking
{
    public class NetworkConnection : IDisposable
    {
        public int hostId = -1;
        public int connectionId = -1;
        public bool isReady;
        public string address;
        public float lastMessageTime;

        private readonly List<PlayerController> m_PlayerControllers = new List<PlayerController>();
        private readonly HashSet<NetworkInstanceId> m_ClientOwnedObjects = new HashSet<NetworkInstanceId>();

        internal NetworkConnection peer;
        internal Socket socket;
        internal byte[] received = new byte[0];
        internal Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        internal Action<NetworkConnection> onDisconnected;

        public List<PlayerController> playerControllers => m_PlayerControllers;
        public HashSet<NetworkInstanceId> clientOwnedObjects => m_ClientOwnedObjects;

        public bool isConnected { get; internal set; }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            handlers[msgType] = handler;
        }

        public void UnregisterHandler(short msgType)
        {
            handlers.Remove(msgType);
        }

        public bool CheckHandler(short msgType) => handlers.ContainsKey(msgType);

        public virtual bool Send(short msgType, MessageBase msg) => SendByChannel(msgType, msg, 0);

        public virtual bool SendByChannel(short msgType, MessageBase msg, int channelId)
        {
            var writer = new NetworkWriter();
            writer.StartMessage(msgType);
            msg?.Serialize(writer);
            writer.FinishMessage();
            return SendWriter(writer, channelId);
        }

        public virtual bool SendWriter(NetworkWriter writer, int channelId) => SendBytes(writer.ToArray(), writer.Length, channelId);

        public virtual bool SendBytes(byte[] bytes, int numBytes, int channelId)
        {
            if (!isConnected || (peer == null && socket == null)) return false;
            byte[] data = new byte[numBytes];
            Array.Copy(bytes, data, numBytes);
            if (socket != null) return LocalTransport.Send(this, data, channelId);
            LocalTransport.Post(peer, data, channelId);
            return true;
        }

        // Closes both ends; the peer is told by a Disconnect message.
        public void Disconnect()
        {
            if (!isConnected) return;
            isConnected = false;
            if (peer != null && peer.isConnected) LocalTransport.PostSystem(peer, MsgType.Disconnect);
            LocalTransport.Close(this);
            onDisconnected?.Invoke(this);
        }

        internal void InvokeHandler(short msgType, NetworkReader reader, int channelId)
        {
            if (!handlers.TryGetValue(msgType, out NetworkMessageDelegate handler))
            {
                if (msgType > MsgType.Highest)
                    Debug.LogError("Unknown message ID " + msgType + " connId:" + connectionId);
                return;
            }
            var msg = new NetworkMessage { msgType = msgType, conn = this, reader = reader, channelId = channelId };
            handler(msg);
        }

        // A packet may hold several messages, each framed as [ushort size][short msgType][body].
        internal void HandleBytes(byte[] data, int channelId)
        {
            lastMessageTime = Time.time;
            var reader = new NetworkReader(data);
            while (reader.Position + 4 <= (uint)data.Length)
            {
                ushort size = reader.ReadUInt16();
                short msgType = reader.ReadInt16();
                byte[] body = reader.ReadBytes(size);
                InvokeHandler(msgType, new NetworkReader(body), channelId);
                if (msgType == MsgType.Disconnect)
                {
                    isConnected = false;
                    LocalTransport.Close(this);
                    onDisconnected?.Invoke(this);
                    return;
                }
            }
        }

        public void Dispose()
        {
            m_ClientOwnedObjects.Clear();
            m_PlayerControllers.Clear();
        }

        public override string ToString()
            => string.Format("hostId: {0} connectionId: {1} isReady: {2}", hostId, connectionId, isReady);
    }

    public class PlayerController
    {
        public short playerControllerId = -1;
        public NetworkIdentity unetView;
        public GameObject gameObject;

        public PlayerController() { }

        public PlayerController(GameObject go, short playerControllerId)
        {
            gameObject = go;
            unetView = go != null ? go.GetComponent<NetworkIdentity>() : null;
            this.playerControllerId = playerControllerId;
        }

        public bool IsValid => playerControllerId != -1;
    }

    internal static class LocalTransport
    {
        private struct Packet
        {
            public NetworkConnection target;
            public byte[] data;
            public int channelId;
        }

        private static readonly Queue<Packet> s_Queue = new Queue<Packet>();
        private static readonly List<NetworkConnection> s_Sockets = new List<NetworkConnection>();
        private static int s_LastPumpFrame = -1;
        internal static TcpListener listener;

        internal static void Open(NetworkConnection conn, Socket socket)
        {
            socket.NoDelay = true;
            conn.socket = socket;
            s_Sockets.Add(conn);
        }

        internal static void Close(NetworkConnection conn)
        {
            if (conn.socket == null) return;
            s_Sockets.Remove(conn);
            conn.socket.Close();
            conn.socket = null;
        }

        internal static bool Send(NetworkConnection conn, byte[] data, int channelId)
        {
            var frame = new byte[data.Length + 5];
            BitConverter.GetBytes(data.Length).CopyTo(frame, 0);
            frame[4] = (byte)channelId;
            data.CopyTo(frame, 5);
            try
            {
                conn.socket.Send(frame);
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        internal static void Post(NetworkConnection target, byte[] data, int channelId)
        {
            s_Queue.Enqueue(new Packet { target = target, data = data, channelId = channelId });
        }

        internal static void PostSystem(NetworkConnection target, short msgType)
        {
            var writer = new NetworkWriter();
            writer.StartMessage(msgType);
            writer.FinishMessage();
            Post(target, writer.ToArray(), 0);
        }

        // Delivers what was queued before this call; messages sent by the handlers wait for the next pump.
        internal static void Pump()
        {
            int frame = Time.frameCount;
            if (frame == s_LastPumpFrame) return;
            s_LastPumpFrame = frame;
            PumpNow();
        }

        internal static void PumpNow()
        {
            while (listener != null && listener.Pending())
                NetworkServer.Accept(listener.AcceptSocket());
            foreach (NetworkConnection conn in s_Sockets.ToArray())
                Receive(conn);
            int count = s_Queue.Count;
            for (int i = 0; i < count && s_Queue.Count > 0; i++)
            {
                Packet p = s_Queue.Dequeue();
                if (!p.target.isConnected) continue;
                try
                {
                    p.target.HandleBytes(p.data, p.channelId);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }

        // Reads what has arrived and hands on each whole packet; a socket closed by the other end is a Disconnect.
        private static void Receive(NetworkConnection conn)
        {
            Socket socket = conn.socket;
            if (socket == null) return;
            bool closed;
            try
            {
                closed = socket.Poll(0, SelectMode.SelectRead) && socket.Available == 0;
                if (socket.Available > 0)
                {
                    var chunk = new byte[socket.Available];
                    int n = socket.Receive(chunk);
                    var all = new byte[conn.received.Length + n];
                    conn.received.CopyTo(all, 0);
                    Array.Copy(chunk, 0, all, conn.received.Length, n);
                    conn.received = all;
                }
            }
            catch (SocketException)
            {
                closed = true;
            }
            int at = 0;
            while (conn.socket != null && conn.received.Length - at >= 5 && conn.received.Length - at - 5 >= BitConverter.ToInt32(conn.received, at))
            {
                int length = BitConverter.ToInt32(conn.received, at);
                var data = new byte[length];
                Array.Copy(conn.received, at + 5, data, 0, length);
                int channelId = conn.received[at + 4];
                at += length + 5;
                Deliver(conn, data, channelId);
            }
            conn.received = conn.received[at..];
            if (closed && conn.socket != null)
            {
                var writer = new NetworkWriter();
                writer.StartMessage(MsgType.Disconnect);
                writer.FinishMessage();
                Deliver(conn, writer.ToArray(), 0);
            }
        }

        private static void Deliver(NetworkConnection conn, byte[] data, int channelId)
        {
            try
            {
                conn.HandleBytes(data, channelId);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        internal static void Forget(NetworkConnection conn)
        {
            if (s_Queue.Count == 0) return;
            var keep = new List<Packet>(s_Queue);
            s_Queue.Clear();
            foreach (Packet p in keep)
                if (p.target != conn) s_Queue.Enqueue(p);
        }

        // Only this machine can be reached: the loopback names and the addresses of its own interfaces.
        internal static bool IsLocalAddress(string address)
        {
            if (string.IsNullOrEmpty(address)) return false;
            string a = address.Trim();
            if (string.Equals(a, "localhost", StringComparison.OrdinalIgnoreCase)) return true;
            if (!IPAddress.TryParse(a, out IPAddress ip))
            {
                try
                {
                    foreach (IPAddress resolved in Dns.GetHostAddresses(a))
                        if (IsOwnAddress(resolved)) return true;
                }
                catch (Exception)
                {
                    return false;
                }
                return false;
            }
            return IsOwnAddress(ip);
        }

        private static bool IsOwnAddress(IPAddress ip)
        {
            if (ip.IsIPv4MappedToIPv6) ip = ip.MapToIPv4();
            if (IPAddress.IsLoopback(ip)) return true;
            try
            {
                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                    foreach (UnicastIPAddressInformation info in ni.GetIPProperties().UnicastAddresses)
                        if (info.Address.Equals(ip)) return true;
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }
    }

    // Bodies of the system messages.
    internal class EmptyMessage : MessageBase { }

    internal class StringMessage : MessageBase
    {
        public string value;
        public StringMessage() { }
        public StringMessage(string v) { value = v; }
        public override void Deserialize(NetworkReader reader) { value = reader.ReadString(); }
        public override void Serialize(NetworkWriter writer) { writer.Write(value); }
    }

    internal class IntegerMessage : MessageBase
    {
        public int value;
        public IntegerMessage() { }
        public IntegerMessage(int v) { value = v; }
        public override void Deserialize(NetworkReader reader) { value = (int)reader.ReadPackedUInt32(); }
        public override void Serialize(NetworkWriter writer) { writer.WritePackedUInt32((uint)value); }
    }
}
