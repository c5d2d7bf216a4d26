/*
 * Reads or writes one vehicle data bus value, picked by channel and id, on each vehicle update,
 * and shows the result in public fields.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class DatabusSpy : VehicleBehaviour
    {
        public enum Mode { Read, Write }

        [Range(0, 2)]
        public int channel;
        public int id;
        public int write;
        public int read;
        public Mode mode;

        /// <summary>
        /// The field that the chosen mode does not use is set to -1.
        /// </summary>
        public override void UpdateVehicle()
        {
            if (mode == Mode.Read)
            {
                read = vehicle.data.Get(channel, id);
                write = -1;
            }
            else
            {
                vehicle.data.Set(channel, id, write);
                read = -1;
            }
        }

    }

}
