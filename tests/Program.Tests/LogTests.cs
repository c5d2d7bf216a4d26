using System.IO;
using System.Linq;
using TellaDor.Log;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    public class LogTests
    {
        [Fact]
        public void LoggerWritesEachMessageToTheSessionLogFile()
        {
            var saved = Player.DataPath;
            Player.DataPath = Directory.CreateTempSubdirectory("log").FullName;
            try
            {
                var logger = new ExtendedLogger(new FileLogHandler());
                logger.Log("exercise loaded");
                logger.LogError("Mojo", "script stopped");

                var file = Directory.GetFiles(Path.Combine(Player.DataPath, "logs"), "*.tmplog").Single();
                using var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                var text = reader.ReadToEnd();

                Assert.Contains("[Log] exercise loaded", text);
                Assert.Contains("[Error] [Mojo] script stopped", text);
            }
            finally
            {
                Player.DataPath = saved;
            }
        }
    }
}
