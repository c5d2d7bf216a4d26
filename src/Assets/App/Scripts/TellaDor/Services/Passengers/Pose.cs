namespace TellaDor.Services.Passengers
{
    /// <summary>
    /// How a passenger takes a place of the bus: seated or standing.
    /// </summary>
    public enum Pose
    {
        Seat,
        Stand
    }
}
