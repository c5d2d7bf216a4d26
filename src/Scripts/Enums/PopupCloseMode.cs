// How showing a popup closes the popups stacked before it.
namespace TellaDor.Services
{
    public enum POPUP_CLOSE_MODE { NONE, LAST, ALL }
}
