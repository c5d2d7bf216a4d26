using System;

// The project's popup-object factory bound by GlobalInstaller (as IPOFactory and IDisposable); it holds nothing
// that callers in this copy use, so disposing it has nothing to release.
namespace TellaDor.Factories
{
    public interface IPOFactory
    {
    }

    public class POFactory : IPOFactory, IDisposable
    {
        public void Dispose()
        {
        }
    }
}
