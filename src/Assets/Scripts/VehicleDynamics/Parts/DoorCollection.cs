// The doors of a vehicle: door 0 is the main door, the others are secondary; toggles raise OnDoorToggled, a blocked door fails to close.
using System;
using System.Linq;
using UnityEngine;

namespace VehicleDynamics
{
    [Serializable]
    public class DoorCollection : IDoorCollection, IVehicleReliant
    {
        [SerializeField] private int doorCount = 1;
        [SerializeField] private bool mainDoorBlocked;
        [SerializeField] private bool secondaryDoorBlocked;

        private Door[] doors;
        private Vehicle vehicle;

        public event Action<int, Door> OnDoorToggled;
        public event Action<int, Door> OnCloseFailed;

        public void SetVehicle(Vehicle v)
        {
            vehicle = v;
            doors = new Door[Math.Max(1, doorCount)];
            for (int i = 0; i < doors.Length; i++) doors[i] = new Door(false);
        }

        private Door[] Doors
        {
            get
            {
                if (doors == null) SetVehicle(vehicle);
                return doors;
            }
        }

        public int Count => Doors.Length;

        public bool[] DoorsState => Doors.Select(door => door.IsOpen).ToArray();

        public bool IsMainDoorBlocked => mainDoorBlocked;

        public bool IsSecondaryDoorBlocked => secondaryDoorBlocked;

        public bool IsAnyOpen() => Doors.Any(door => door.IsOpen);

        public bool AreAllDoorsOpen() => Doors.All(door => door.IsOpen);

        public bool IsMainDoorOpen() => Doors[0].IsOpen;

        public bool IsSecondaryDoorsOpen() => Doors.Skip(1).Any(door => door.IsOpen);

        public void ToogleMainDoor()
        {
            Toggle(0);
        }

        public void ToogleSecondaryDoors()
        {
            for (int i = 1; i < Doors.Length; i++) Toggle(i);
        }

        public void ToogleAll()
        {
            for (int i = 0; i < Doors.Length; i++) Toggle(i);
        }

        public void CloseAll()
        {
            for (int i = 0; i < Doors.Length; i++)
                if (Doors[i].IsOpen) Toggle(i);
        }

        public void ForceUnblock()
        {
            mainDoorBlocked = false;
            secondaryDoorBlocked = false;
        }

        private bool IsBlocked(int index) => index == 0 ? mainDoorBlocked : secondaryDoorBlocked;

        private void Toggle(int index)
        {
            var door = Doors[index];
            if (door.IsOpen && IsBlocked(index))
            {
                OnCloseFailed?.Invoke(index, door);
                return;
            }
            door.IsOpen = !door.IsOpen;
            OnDoorToggled?.Invoke(index, door);
        }
    }
}
