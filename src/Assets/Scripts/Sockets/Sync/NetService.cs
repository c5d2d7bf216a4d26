// Whether this simulator takes part in a network session (as client or server of the legacy networking).
using UnityEngine.Networking;

public static class NetService
{
    public static bool IsConnected()
    {
        return NetworkClient.active || NetworkServer.active;
    }
}
