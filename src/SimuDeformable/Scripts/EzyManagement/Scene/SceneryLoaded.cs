// Raised by the global scenery service when a scenery (and its sub-scenes) has finished loading.
namespace TellaDor.Services
{
    public delegate void SceneryLoaded(string scenery);
}
