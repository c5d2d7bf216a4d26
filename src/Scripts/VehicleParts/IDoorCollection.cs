using System;
using System.Collections.Generic;

// The project's vehicle doors: one door's open state, and a vehicle's doors (main door, secondary doors) with their
// open states, blocked states, toggles and the events raised when a door toggles or fails to close.
namespace VehicleDynamics
{
    public class Door
    {
        public bool IsOpen { get; set; }

        public Door(bool isOpen)
        {
            IsOpen = isOpen;
        }
    }

    public interface IDoorCollection
    {
        event Action<int, Door> OnDoorToggled;
        event Action<int, Door> OnCloseFailed;

        bool[] DoorsState { get; }
        int Count { get; }
        bool IsMainDoorBlocked { get; }
        bool IsSecondaryDoorBlocked { get; }

        bool IsAnyOpen();
        bool AreAllDoorsOpen();
        bool IsMainDoorOpen();
        bool IsSecondaryDoorsOpen();
        void ToogleAll();
        void ToogleMainDoor();
        void ToogleSecondaryDoors();
        void CloseAll();
        void ForceUnblock();
    }
}
