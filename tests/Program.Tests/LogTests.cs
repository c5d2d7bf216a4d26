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

        [Fact]
        public void LoggedExceptionIsWrittenToTheSessionLogFile()
        {
            var saved = Player.DataPath;
            Player.DataPath = Directory.CreateTempSubdirectory("log").FullName;
            try
            {
                var logger = new ExtendedLogger(new FileLogHandler());
                logger.LogException(new System.InvalidOperationException("bundle missing"));

                var file = Directory.GetFiles(Path.Combine(Player.DataPath, "logs"), "*.tmplog").Single();
                using var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));

                Assert.Contains("[Exception] System.InvalidOperationException: bundle missing", reader.ReadToEnd());
            }
            finally
            {
                Player.DataPath = saved;
            }
        }
    }
}
