using UnityEngine;

// The project's version query for the licence request (Cerberus) and the bundle version label: the application's
// version as built (Unity's Application.version); empty when the build carries none. No separate internal version
// is recorded in this copy, so both answer the same string.
public static class VersionReader
{
    public static string GetPublicVersion()
    {
        return Application.version ?? string.Empty;
    }

    public static string GetInternalVersion()
    {
        return GetPublicVersion();
    }
}
