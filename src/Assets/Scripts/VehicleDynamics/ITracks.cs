using UnityEngine.Assertions;
using VehiclePhysics.Specialized;

// The project's ITracks: the public surface of Tracks, which implements it.
namespace VehicleDynamics
{
    public interface ITracks
    {
        int LeftTrack { get; }
        int RightTrack { get; }
        void SetLeftTrackInput(int input);
        void SetRightTrackInput(int input);
        void SetVehicle(Vehicle vehicle);
    }
}
