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

        // A copy of the shipped build (the data folder and the asset bundles beside it) in a new folder; gives the
        // copy's data folder.
        internal static string Copy()
        {
            string from = Path.GetFullPath(Path.Combine(Folder, "../.."));
            string to = Directory.CreateTempSubdirectory("data").FullName;
            foreach (string source in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(to, Path.GetRelativePath(from, source));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(source, target);
            }
            return Path.Combine(to, Path.GetRelativePath(from, Folder));
        }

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
