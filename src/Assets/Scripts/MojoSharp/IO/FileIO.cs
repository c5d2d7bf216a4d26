/*
 * Reads and writes script files under the streaming assets folder at
 * TrainingManager/<exercise>/Scripts/<fileName>.ms. It creates the exercise folder before a write
 * and treats a missing file as an empty script.
 */
using UnityEngine;
using System.IO;

namespace MojoSharp.IO
{
    public class FileIO
    {
        public static void WriteScript(string script, string exercise, string fileName)
        {
            // The folder must exist first, because File.WriteAllText throws
            // DirectoryNotFoundException for a missing directory; an existing file is overwritten.
            CreateFolder(exercise);
            WriteFile(script, PathTo(exercise, fileName));
        }

        public static string ReadScript(string exercise, string fileName)
        {
            return ReadScript(PathTo(exercise, fileName));
        }

        public static string ReadScript(string fullPath)
        {
            return File.Exists(fullPath) ? ReadFile(fullPath) : string.Empty;
        }

        private static void CreateFolder(string exercise)
        {
            if (!Directory.Exists(FolderPath(exercise)))
                Directory.CreateDirectory(FolderPath(exercise));
        }

        private static string FolderPath(string exercise)
        {
            return Application.streamingAssetsPath + "/TrainingManager/" + exercise + "/Scripts";
        }

        public static string PathTo(string exercise, string fileName)
        {
            // For example, exercise "Intro" and name "main" give
            // <streamingAssetsPath>/TrainingManager/Intro/Scripts/main.ms.
            return FolderPath(exercise) + "/" + fileName + ".ms";
        }

        private static void WriteFile(string script, string path)
        {
            File.WriteAllText(path, script);
        }

        private static string ReadFile(string fullPath)
        {
            return File.ReadAllText(fullPath);
        }
    }

}
