// The project's IPersistent: something the persistent service writes as one line of its trace file.
namespace TellaDor.Services
{
    public interface IPersistent
    {
        string PersistentRepresentation { get; }
    }
}
