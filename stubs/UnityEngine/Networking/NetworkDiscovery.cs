// Stand-in for Unity (UnityEngine.Networking, legacy UNet): NetworkDiscovery, LAN broadcast of a server's presence.
// A server broadcasts [key][version][subversion][data] by UDP to the loopback broadcast address (this machine only) on
// the broadcast port, once when it starts and then every broadcastInterval milliseconds; a client listens on that port
// and hears every server with the same key and version.
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace UnityEngine.Networking
{
    public class NetworkDiscovery : MonoBehaviour
    {
        private static readonly IPAddress s_BroadcastAddress = IPAddress.Parse("127.255.255.255");

        [SerializeField] private int m_BroadcastPort = 47777;
        [SerializeField] private int m_BroadcastKey = 2222;
        [SerializeField] private int m_BroadcastVersion = 1;
        [SerializeField] private int m_BroadcastSubVersion = 1;
        [SerializeField] private int m_BroadcastInterval = 1000;
        [SerializeField] private string m_BroadcastData = "HELLO";

        private readonly Stopwatch m_SinceLastSend = new Stopwatch();
        private UdpClient m_Socket;
        private bool m_Initialized;

        public int broadcastPort { get => m_BroadcastPort; set => m_BroadcastPort = value; }
        public int broadcastKey { get => m_BroadcastKey; set => m_BroadcastKey = value; }
        public int broadcastVersion { get => m_BroadcastVersion; set => m_BroadcastVersion = value; }
        public int broadcastSubVersion { get => m_BroadcastSubVersion; set => m_BroadcastSubVersion = value; }
        public int broadcastInterval { get => m_BroadcastInterval; set => m_BroadcastInterval = value; }
        public string broadcastData { get => m_BroadcastData; set => m_BroadcastData = value; }

        public bool running { get; private set; }
        public bool isServer { get; private set; }
        public bool isClient { get; private set; }

        public bool Initialize()
        {
            if (m_BroadcastData != null && m_BroadcastData.Length >= 1024)
            {
                Debug.LogError("NetworkDiscovery Initialize - data too large. max is 1024");
                return false;
            }
            m_Initialized = true;
            return true;
        }

        public bool StartAsClient()
        {
            if (!m_Initialized || running) return false;
            try
            {
                m_Socket = new UdpClient();
                m_Socket.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                m_Socket.Client.Bind(new IPEndPoint(IPAddress.Any, m_BroadcastPort));
            }
            catch (SocketException ex)
            {
                Debug.LogError("NetworkDiscovery StartAsClient - could not listen on port " + m_BroadcastPort + ": " + ex.Message);
                StopBroadcast();
                return false;
            }
            running = true;
            isClient = true;
            return true;
        }

        public bool StartAsServer()
        {
            if (!m_Initialized || running) return false;
            m_Socket = new UdpClient { EnableBroadcast = true };
            running = true;
            isServer = true;
            Broadcast();
            return true;
        }

        public void StopBroadcast()
        {
            m_Socket?.Close();
            m_Socket = null;
            running = false;
            isServer = false;
            isClient = false;
            m_SinceLastSend.Reset();
        }

        public virtual void OnReceivedBroadcast(string fromAddress, string data) { }

        private void Broadcast()
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(m_BroadcastKey);
            writer.Write(m_BroadcastVersion);
            writer.Write(m_BroadcastSubVersion);
            writer.Write(m_BroadcastData ?? string.Empty);
            m_Socket.Send(stream.ToArray(), (int)stream.Length, new IPEndPoint(s_BroadcastAddress, m_BroadcastPort));
            m_SinceLastSend.Restart();
        }

        private void Hear()
        {
            while (m_Socket != null && m_Socket.Available > 0)
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                var reader = new BinaryReader(new MemoryStream(m_Socket.Receive(ref from)));
                try
                {
                    if (reader.ReadInt32() == m_BroadcastKey && reader.ReadInt32() == m_BroadcastVersion && reader.ReadInt32() == m_BroadcastSubVersion)
                        OnReceivedBroadcast(from.Address.ToString(), reader.ReadString());
                }
                catch (EndOfStreamException)
                {
                }
            }
        }

        private void Update()
        {
            LocalTransport.Pump();
            if (isServer && running && m_SinceLastSend.ElapsedMilliseconds >= m_BroadcastInterval)
                Broadcast();
            if (isClient && running)
                Hear();
        }

        private void OnDestroy()
        {
            StopBroadcast();
        }
    }
}
