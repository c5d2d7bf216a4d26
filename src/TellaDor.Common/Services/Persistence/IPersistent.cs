// The project's IPersistent: a record the persistent service can write as one line of its trace file.
namespace TellaDor.Services
{
    public interface IPersistent
    {
        string PersistentRepresentation { get; }
    }
}
