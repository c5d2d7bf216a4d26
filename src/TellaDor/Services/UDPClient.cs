using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

// The project's UDP messenger used by SimNetworkManager for the simulator/instructor discovery texts: it listens on
// a port (each datagram is raised as UTF-8 text through OnMessageReceived, from the socket's receive thread) and
// sends texts to an address and port.
namespace TellaDor.Services
{
    public delegate void SimulatorSessionReceived(SimulatorNetSession session, System.Collections.Generic.Dictionary<string, SimulatorNetSession> sessions);

    public delegate void SimulatorSessionDeleted(string address);

    public class UDPClient
    {
        private UdpClient listener;

        public event Action<string> OnMessageReceived;

        public void StartListener(int port)
        {
            Close();
            // Shared with the other stations' processes that run on this machine.
            listener = new UdpClient();
            listener.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Client.Bind(new IPEndPoint(IPAddress.Any, port));
            listener.BeginReceive(OnReceive, listener);
        }

        private void OnReceive(IAsyncResult result)
        {
            UdpClient client = (UdpClient)result.AsyncState;
            byte[] data;
            try
            {
                IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                data = client.EndReceive(result, ref remote);
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (SocketException)
            {
                return;
            }

            Action<string> handler = OnMessageReceived;
            if (handler != null)
                handler(Encoding.UTF8.GetString(data));

            if (client == listener)
                client.BeginReceive(OnReceive, client);
        }

        public void SendMessage(string message, string ip, int port)
        {
            byte[] data = Encoding.UTF8.GetBytes(message ?? string.Empty);
            using (UdpClient sender = new UdpClient())
            {
                sender.Send(data, data.Length, ip, port);
            }
        }

        public void Close()
        {
            if (listener == null)
                return;
            listener.Close();
            listener = null;
        }
    }
}
