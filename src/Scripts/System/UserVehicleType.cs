// The kind of user vehicle a HUD configuration is for, named as the truck panel's vehicle-type icons name them.
public enum UserVehicleType
{
    MiniBusVan,
    MiniBus,
    RigidUrbanBus,
    ArticulatedUrbanBus,
    BiarticulatedUrbanBus,
    RigidInterurbanBus,
    RigidInterurbanBusWithTrailer,
    SnowplowPlow,
    SnowplowPusher
}
