using UnityEngine;

// The project's record of this simulator: hardware id, serial number and IP (written by SimFleetService/CheckSimAction).
namespace TellaDor.Services
{
    public class SimulatorInfo : ScriptableObject
    {
        public string HWID;
        public string SerialNumber;
        public string IP;
    }
}
