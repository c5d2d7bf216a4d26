using System;
using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics;

// The project's IBackhoeLoader: the public surface of BackhoeLoader, which implements it.
namespace VehicleDynamics
{
    public interface IBackhoeLoader
    {
        BackhoeLoader.SeatPositionType SeatPosition { get; }
        void SetSeatPosition(BackhoeLoader.SeatPositionType position);
    }
}
