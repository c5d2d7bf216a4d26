// The project's network role, parsed from Configuration_NetMode (NONE until read).
namespace TellaDor
{
    public enum NETWORK_MODE
    {
        NONE,
        HOST,
        CLIENT
    }
}
