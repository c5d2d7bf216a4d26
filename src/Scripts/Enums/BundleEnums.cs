// The project's asset-bundle service types: where assets load from, a scene load status and the events' delegates.
namespace TellaDor.Services
{
    public enum LoadFromSource { Bundle, Project }

    public enum BundleLoadStatus { LOADING, FINISHED }

    public delegate void BundleManagerVersion(string version);

    public delegate void LoadingBundle(string bundleName);
}
