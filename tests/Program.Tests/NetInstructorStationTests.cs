using System.IO;
using System.Linq;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    public class NetInstructorStationTests
    {
        // Job (instructor station): the PI product (`-Configuration_ProductModel ObrirexCarPI`) boots; a simulator beside it
        // on this machine listens and broadcasts ip:port:name:status:serial. The PI's discovery, started as its
        // StartDiscovery action does, hears it over UDP into a session; the PI then connects over TCP as StartNetAction does.
        [Fact]
        public void InstructorStationDiscoversTheSimulatorAndConnects()
        {
            string data = TestData.Copy();
            string application = Path.Combine(data, "configuration/Application.xml");
            File.WriteAllText(application, File.ReadAllText(application).Replace("value=\"ObrirexCar\"", "value=\"ObrirexCarPI\""));
            var pi = StartTests.Boot(data).Resolve<INetworkService>();
            Assert.True(pi.IsClient());

            pi.StartDiscovery("PI", "WAITING", "SN-PI");
            NetworkServer.Listen("127.0.0.1", 0);
            var simulator = new GameObject("Simulator").AddComponent<NetworkDiscovery>();
            simulator.broadcastData = "127.0.0.1:" + NetworkServer.listenPort + ":Ana:WAITING:SN-1";
            simulator.Initialize();
            simulator.StartAsServer();
            try
            {
                Player.Run(5);
                SimulatorNetSession session = pi.Sessions.Values.Single(s => s.SerialNumber == "SN-1");
                Assert.Equal(("127.0.0.1", NetworkServer.listenPort.ToString(), "Ana"), (session.Address, session.Port, session.Student.Name));

                pi.SetSimulationAddress(session.Address, session.Port);
                pi.StartNetwork();
                Player.Run(5);
                Assert.True(pi.IsConnected());
                Assert.Equal("127.0.0.1", NetworkServer.connections.Single().address);
            }
            finally
            {
                pi.StopNetwork();
                pi.StopDiscovery();
                Object.DestroyImmediate(simulator.gameObject);
                NetworkServer.Shutdown();
                Directory.Delete(Path.GetFullPath(Path.Combine(data, "../..")), true);
            }
        }
    }
}
