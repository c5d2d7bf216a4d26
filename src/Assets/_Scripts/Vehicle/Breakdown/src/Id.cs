// The project's vehicle breakdown ids (each Breakdown subclass answers one; the instructor station sends them).
namespace VehicleDynamics.Breakdown
{
    public enum Id
    {
        AbsBroken,
        AsrBroken,
        BlowoutLeftTire,
        BrakeFailure,
        ClutchBroken,
        DiryGlass,
        DoorBroken,
        EngineFailure,
        EspBroken,
        FifthWheelBroken,
        FrontBrakeFailure,
        GlassBroken,
        LeftMirrorBroken,
        LightsFailure,
        NoFuel,
        Overheating,
        Puncture,
        RearBrakeFailure,
        RightMirrorBroken,
        SnowPlowHydraulicFailure,
        SteeringBroken,
        SuspensionFailure,
        WheelMisalignment,
        TransmissionBroken
    }
}
