// The project's GUI service error codes (group and error), raised when the HUD element cache fails and when a HUD
// element type is not in the definition map.
namespace TellaDor.Services
{
    public enum GUI_ERROR_GROUP
    {
        GENERIC = 0,
        CACHEHUD = 1
    }

    public enum GUI_ERROR
    {
        CACHEHUD_BRITTLE_INIT = 1,
        HUDSCREEN_MISSING_BINDED_ELEMENT = 2
    }
}
