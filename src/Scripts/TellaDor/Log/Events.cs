// Ids of the vehicle events the VehicleEventLogFactory logs by name (the other factories write their ids as
// numbers). No catalogue of event ids is in the sources: the wind event follows the environment ids 225-228 of
// EnvironmentEventFactory, and the spawn event the one after it.
namespace TellaDor.EventLog
{
    public static class Events
    {
        public const int WindDirectionChanged = 229;
        public const int VehicleSpawned = 230;
    }
}
