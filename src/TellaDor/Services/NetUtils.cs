// The project's network helpers used by SimNetworkManager: the IPv4 address of this machine on its network.
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace TellaDor.Services
{
    public static class NetUtils
    {
        // The address the configuration names (Configuration_NetAddress: the shipped one names the loopback, every station
        // running on this machine); else the first IPv4 address of an interface that is up and is not the loopback,
        // the loopback when none is.
        public static string GetLocalIPAddress()
        {
            try
            {
                string configured = JALTALORMonoInstaller.Configuration?.GetStrValue("Configuration_NetAddress");
                if (!string.IsNullOrEmpty(configured))
                    return configured;
            }
            catch (TellaDor.Exceptions.SMKException)
            {
            }
            try
            {
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.OperationalStatus != OperationalStatus.Up || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                        continue;
                    UnicastIPAddressInformation address = nic.GetIPProperties().UnicastAddresses
                        .FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a.Address));
                    if (address != null)
                        return address.Address.ToString();
                }
            }
            catch (NetworkInformationException)
            {
            }
            return IPAddress.Loopback.ToString();
        }
    }
}
