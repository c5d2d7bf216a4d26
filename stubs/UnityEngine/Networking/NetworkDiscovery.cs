// Stand-in for Unity (UnityEngine.Networking, legacy UNet): NetworkDiscovery, LAN broadcast of a server's presence.
// The broadcast stays inside this process: a running client hears every running server with the same port,
// key and version, once when it starts and then every broadcastInterval milliseconds.
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;

namespace UnityEngine.Networking
{
    public class NetworkDiscovery : MonoBehaviour
    {
        private static readonly List<NetworkDiscovery> s_Servers = new List<NetworkDiscovery>();
        private static readonly List<NetworkDiscovery> s_Clients = new List<NetworkDiscovery>();

        [SerializeField] private int m_BroadcastPort = 47777;
        [SerializeField] private int m_BroadcastKey = 2222;
        [SerializeField] private int m_BroadcastVersion = 1;
        [SerializeField] private int m_BroadcastSubVersion = 1;
        [SerializeField] private int m_BroadcastInterval = 1000;
        [SerializeField] private string m_BroadcastData = "HELLO";

        private readonly Stopwatch m_SinceLastReceive = new Stopwatch();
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
            running = true;
            isClient = true;
            s_Clients.Add(this);
            HearServers();
            return true;
        }

        public bool StartAsServer()
        {
            if (!m_Initialized || running) return false;
            running = true;
            isServer = true;
            s_Servers.Add(this);
            foreach (NetworkDiscovery listener in s_Clients.ToArray())
                if (Matches(listener)) listener.Receive(this);
            return true;
        }

        public void StopBroadcast()
        {
            s_Servers.Remove(this);
            s_Clients.Remove(this);
            running = false;
            isServer = false;
            isClient = false;
            m_SinceLastReceive.Reset();
        }

        public virtual void OnReceivedBroadcast(string fromAddress, string data) { }

        private bool Matches(NetworkDiscovery other)
            => other.m_BroadcastPort == m_BroadcastPort && other.m_BroadcastKey == m_BroadcastKey
               && other.m_BroadcastVersion == m_BroadcastVersion && other.m_BroadcastSubVersion == m_BroadcastSubVersion;

        private void HearServers()
        {
            m_SinceLastReceive.Restart();
            foreach (NetworkDiscovery server in s_Servers.ToArray())
                if (server != this && Matches(server)) Receive(server);
        }

        private void Receive(NetworkDiscovery server)
        {
            OnReceivedBroadcast(IPAddress.Loopback.ToString(), server.m_BroadcastData);
        }

        private void Update()
        {
            LocalTransport.Pump();
            if (isClient && running && m_SinceLastReceive.ElapsedMilliseconds >= m_BroadcastInterval)
                HearServers();
        }

        private void OnDestroy()
        {
            StopBroadcast();
        }
    }
}
