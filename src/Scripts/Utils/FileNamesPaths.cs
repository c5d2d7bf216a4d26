using System.IO;
using UnityEngine;

// The project's well-known folders: the data folder, the application folder above it (with a trailing '/'),
// and the folder of the fake web-service replies.
public static class FileNamesPaths
{
    public static string GetApplicationDataPath()
    {
        return Application.dataPath;
    }

    public static string GetApplicationPath()
    {
        string path = Path.GetFullPath(Path.Combine(Application.dataPath, "..")).Replace('\\', '/');
        return path.EndsWith("/") ? path : path + "/";
    }

    public static string GetFakesPath()
    {
        return Application.dataPath + "/configuration/fakes";
    }
}
