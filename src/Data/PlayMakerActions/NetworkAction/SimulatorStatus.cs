// The project's SimulatorStatus: the state a simulator broadcasts in its network discovery data (set per FSM state).
namespace TellaDor.PlayMaker.Actions
{
    public enum SimulatorStatus
    {
        /// <summary>Free: the instructor station may join it.</summary>
        Available,
        /// <summary>In an exercise session.</summary>
        Busy
    }
}
