using System;
using System.IO;
using TellaDor.Configuration;
using UnityEngine.StandIn;

namespace Program.Tests
{
    internal static class TestData
    {
        // The shipped data folder (Application.dataPath of the build).
        internal static readonly string Folder =
            Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../data/Build/Program_Data"));

        // The configuration GlobalInstaller makes, read from a data folder (the shipped one by default).
        internal static DefaultConfiguration Configuration(string dataPath = null)
        {
            var saved = Player.DataPath;
            Player.DataPath = dataPath ?? Folder;
            try
            {
                var configuration = new DefaultConfiguration();
                configuration.Initialize();
                return configuration;
            }
            finally
            {
                Player.DataPath = saved;
            }
        }
    }
}
