using System.Collections.Generic;

// The project's hardware configuration (HardwareConfiguration): the hardware file's keys.
namespace TellaDor.Configuration
{
    public interface IHardwareConfiguration
    {
        Dictionary<string, Param> HardwareParameters { get; set; }
    }
}
