// The project's UserVehicleSpawnException: thrown when a user vehicle's parts are asked for before it has been spawned.
using System;

namespace TellaDor.Vehicles
{
    public class UserVehicleSpawnException : Exception
    {
        public UserVehicleSpawnException() : base("The user vehicle has not been spawned yet") { }
    }
}
