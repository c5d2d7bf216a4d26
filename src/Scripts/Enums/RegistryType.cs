// The project's kinds of object registry (RegistryService).
namespace TellaDor.Services.Registry
{
    public enum RegistryType { None, Network, Replay, TrainingManager }
}
