using System;

namespace TellaDor.Vehicles
{
    /// <summary>
    /// Raised when the parts of the user vehicle are asked for before the vehicle has been spawned (its interior
    /// instantiated, or the vehicle ready).
    /// </summary>
    public class UserVehicleSpawnException : Exception
    {
        public UserVehicleSpawnException() : base("The user vehicle has not been spawned yet")
        {
        }
    }
}
