using System.Collections.Generic;

// The project's IVirtualMachineComponent: the public surface of Stack, which implements it.
namespace MojoSharp.Machine
{
    public interface IVirtualMachineComponent
    {
        void Init();
        void Destroy();
        List<string> Log();
    }
}
