// The project's infraction ids (also parsed from Training-Manager infraction ids and sent over the network as ints).
namespace TellaDor.Services.Infraction
{
    public enum InfractionId
    {
        None,
        AnimalCollision,
        Collision,
        DrivingInOppositeDirection,
        ObstructionToEmergencyVehicles,
        Offroad,
        PedestrianCollision,
        PriorityNoRespected,
        PriorityNoRespectedInPedestrianCrossing,
        SecurityBelt,
        SpeedLimit,
        ToRunARedLight,
        ToRunAStop,
        WrongGearShift
    }
}
