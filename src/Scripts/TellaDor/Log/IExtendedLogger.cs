using UnityEngine;

// The project's logger: Unity's ILogger plus the hardware id that names the log file, and closing that file.
namespace TellaDor.Log
{
    public interface IExtendedLogger : ILogger
    {
        string HWID { get; set; }

        void CloseLogger();
    }
}
