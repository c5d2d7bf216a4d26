/*
 * Drives a VehiclePhysics gearbox through the vehicle's integer data bus: commands are written to
 * the input channel, while the gear, automatic mode and shifting state are read back from the
 * vehicle channel. SetVehiclePhysics has to run before any other call, because it stores the
 * vehicle and fetches its internal Gearbox, which Type and the gear counts read. The public
 * isBlocked flag gates the commands that write to the bus, and the read methods ignore it.
 * ShiftAutomaticMode turns a relative step into an absolute mode by using the serialized
 * automaticModes order.
 */
using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    [Serializable]
    public class GearboxController : IGearbox, IVehiclePhysicsReliant, IInternalObjectReliant
    {
        public bool IsBlocked { get => isBlocked; }
        public int ForwardGearCount { get; private set; }
        public int ReverseGearCount { get; private set; }

        // Data bus channels and identifiers.
        private const int INPUT_CHANNEL = 0;
        private const int VEHICLE_CHANNEL = 1;
        private const int INPUT_MANUAL_GEAR = 5;
        private const int INPUT_AUTOMATIC_GEAR = 6;
        private const int INPUT_MANUAL_SHIFT = 7;
        private const int VEHICLE_GEAR = 12;
        private const int VEHICLE_AUTOMATIC_MODE = 13;
        private const int VEHICLE_SHIFTING = 14;
        private const int SHIFTING_ON = 1;

        //Vehicle Physics types.
        private VehiclePhysics.VehicleBase vehiclePhysics = null;
        public bool isBlocked = false;
        private VehiclePhysics.Gearbox gearbox = null;
        /// <summary>
        /// Order that ShiftAutomaticMode steps through. Each unit of shift moves one index, and
        /// stepping stops at either end of the array.
        /// </summary>
        [SerializeField] private VehiclePhysics.Gearbox.AutomaticGear[] automaticModes = {
            VehiclePhysics.Gearbox.AutomaticGear.P,
            VehiclePhysics.Gearbox.AutomaticGear.R,
            VehiclePhysics.Gearbox.AutomaticGear.N,
            VehiclePhysics.Gearbox.AutomaticGear.D,
        };


        public void SetBlocked(bool b)
        {
            isBlocked = b;
        }

        public bool SetManualGear(int gear)
        {
            // gear in [-1 .. n]
            bool set = !isBlocked;
            if (set)
            {
                int currentGear = GetData(VEHICLE_CHANNEL, VEHICLE_GEAR);
                bool isShifting = GetData(VEHICLE_CHANNEL, VEHICLE_SHIFTING) == SHIFTING_ON;
                // Writes only when the requested gear differs from the current one, or when a
                // shift is in progress, in which case the request is sent again. For example, with
                // current gear 3, a request for 3 while not shifting writes nothing and returns
                // false.
                set = (currentGear != gear) | isShifting;
                if (set)
                {
                    SetData(INPUT_CHANNEL, INPUT_MANUAL_GEAR, gear);
                }
            }
            return set;
        }

        public void ShiftManualGear(int shift)
        {
            if (isBlocked) return;
            // shift in [-1 .. 1]
            shift = Mathf.Clamp(shift, -1, 1);
            // Because of the clamp above, a step of 3 arrives here as 1, so one call moves at most
            // one gear.
            SetData(INPUT_CHANNEL, INPUT_MANUAL_SHIFT, shift);
        }

        public void SetAutomaticMode(int mode)
        {
            // PRND as in [0..3]
            if (!isBlocked) SetData(INPUT_CHANNEL, INPUT_AUTOMATIC_GEAR, mode);
        }

        public void ShiftAutomaticMode(int shift)
        {
            // Looks up the bus's current mode in automaticModes and writes the mode that lies
            // shift places away, clamped to the array. With the default P, R, N, D order, N plus 1
            // gives D, N plus 5 also gives D, and P minus 1 stays P. If the current mode is not in
            // the array, nothing is written. The blocked check happens inside SetAutomaticMode.
            int n = automaticModes.Length;
            VehiclePhysics.Gearbox.AutomaticGear currentMode = (VehiclePhysics.Gearbox.AutomaticGear)GetData(VEHICLE_CHANNEL, VEHICLE_AUTOMATIC_MODE);
            for (int i = 0; i < n; i++)
            {
                if (automaticModes[i] == currentMode)
                {
                    int r = i + shift;
                    r = Mathf.Clamp(r, 0, n - 1);
                    SetAutomaticMode((int)automaticModes[r]);
                    return;
                }
            }
        }

        public bool IsManual()
        {
            return Type() == VehiclePhysics.Gearbox.Type.Manual;
        }

        public bool IsAutomatic()
        {
            // Every gearbox type other than Manual counts as automatic.
            return !IsManual();
        }

        public int Gear()
        {
            return GetData(VEHICLE_CHANNEL, VEHICLE_GEAR);
        }

        public bool IsShifting()
        {
            // Reads the shifting state through Utils, not from the VEHICLE_SHIFTING bus value that
            // SetManualGear uses.
            return Utils.IsGearboxShifting(vehiclePhysics);
        }

        public VehiclePhysics.Gearbox.Type Type()
        {
            return gearbox.settings.type;
        }

        public VehiclePhysics.Gearbox.AutomaticGear GetAutomaticMode()
        {
            return (VehiclePhysics.Gearbox.AutomaticGear)GetData(VEHICLE_CHANNEL, VEHICLE_AUTOMATIC_MODE);
        }

        private int GetData(int channel, int id)
        {
            return vehiclePhysics.data.Get(channel, id);
        }

        private void SetData(int channel, int id, int value)
        {
            vehiclePhysics.data.Set(channel, id, value);
        }

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
        {
            vehiclePhysics = vehiclebase;
            // Must run before the gear counts are set, since they read the settings of the gearbox
            // fetched here.
            GetInternalObject();
            ForwardGearCount = gearbox.settings.forwardGearRatios.Length;
            ReverseGearCount = gearbox.settings.reverseGearRatios.Length;
        }

        public void GetInternalObject()
        {
            gearbox = (VehiclePhysics.Gearbox)vehiclePhysics.GetInternalObject(typeof(VehiclePhysics.Gearbox));
        }
    }
}
