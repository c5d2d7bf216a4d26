using System;
using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics;

// The project's IBackhoeLoader: the public surface of BackhoeLoader, which implements it.
namespace VehicleDynamics
{
    public interface IBackhoeLoader
    {
        SeatPositionType SeatPosition { get; }
        void SetSeatPosition(SeatPositionType position);
    }
}
