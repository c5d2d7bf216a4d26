// The project's kinds of item placed in the Training-Manager editor.
namespace TellaDor.Services
{
    public enum TMItemType { None, Asset, SpawnPoint, Trigger }
}
