// How a vehicle is propelled: on wheels (graphic wheels joined to the physics axles) or on tracks.
namespace VehicleDynamics
{
    public enum PropulsionType
    {
        Wheels,
        Tracks
    }
}
