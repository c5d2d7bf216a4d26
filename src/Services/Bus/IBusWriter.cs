using System;

// The project's data-bus writer: publishes one part's state on the bus each time Write is called.
namespace TellaDor.Services.Bus
{
    public interface IBusWriter : IDisposable
    {
        void Write();
    }
}
