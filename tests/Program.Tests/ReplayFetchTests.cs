using System;
using System.IO;
using System.Linq;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.RemoteFile;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class ReplayFetchTests
    {
        // After a recorded exercise, the instructor station (PI product) boots from its own build copy; its FSM joins the
        // simulator heard at 127.0.0.1 (SetSimulationAddress), whose replay folder this machine shares as \\127.0.0.1\Telemetry
        // (a folder link beside the program, as Windows shares the simulator's folder). The PI's project container; where
        // the recorded vehicle's graphics stopped (ReplayRecordTests.Record).
        internal static DiContainer BootInstructorStation(string vehicleType, out Vector3[] stopped)
        {
            ReplayRecordTests.Record(vehicleType, out stopped);
            const string share = @"\\127.0.0.1\Telemetry";
            if (Directory.Exists(share)) Directory.Delete(share);
            Directory.CreateSymbolicLink(share, Path.GetFullPath("Temp"));
            string data = TestData.Copy();
            string application = Path.Combine(data, "configuration/Application.xml");
            File.WriteAllText(application, File.ReadAllText(application).Replace("value=\"ObrirexCar\"", "value=\"ObrirexCarPI\""));
            DiContainer pi = StartTests.Boot(data);
            Directory.CreateDirectory(RemoteFileConstants.COPY_PATH); // the PI build's Temp, the program's folder in a build
            pi.Resolve<INetworkService>().SetSimulationAddress("127.0.0.1", "7777");
            return pi;
        }

        // The PI's replay list: the simulator's folder index is rewritten, its sessions listed, and the chosen one's
        // replay and telemetry copied into the PI's Temp, where Replay mode reads them.
        internal static DiContainer Fetch(string vehicleType, out Vector3[] stopped)
        {
            DiContainer pi = BootInstructorStation(vehicleType, out stopped);
            var remote = pi.Resolve<IRemoteFileService>();
            string ip = pi.Resolve<IContextService>().GetVariableValue<string>("Remote_IP");
            bool listed = false;
            remote.ReloadRemoteFolderInfo(ip, () => listed = true);
            for (int i = 0; i < 60 && !listed; i++) Player.Run(1);
            SessionInfo session = remote.GetAllRemoteReplays(ip).Single(s => s.SessionID == "S1");
            Assert.Equal(vehicleType, session.Vehicle);
            remote.DownloadRemoteReplay(ip, session.SessionID);
            return pi;
        }

        // Job (fetch): the PI lists the simulator's replays over its share and downloads one with its telemetry.
        [Fact]
        public void InstructorStationListsAndDownloadsTheSimulatorsReplay()
        {
            var context = Fetch("RIGID_TRUCK", out _).Resolve<IContextService>();

            Assert.Equal("127.0.0.1", context.GetVariableValue<string>("Remote_IP"));
            string replay = context.GetVariableValue<string>("ReplayFilePath");
            Assert.Equal(File.ReadAllBytes("Temp/replay_S1.smkrz"), File.ReadAllBytes(replay));
            Assert.True(File.Exists(context.GetVariableValue<string>("TelemetryFilePath")));
        }
    }
}
