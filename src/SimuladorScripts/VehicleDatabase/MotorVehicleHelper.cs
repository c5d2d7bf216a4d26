using TellaDor.Services.Infraction;
using TellaDor.Services.Statistics;
using TellaDor.Services.Telemetry;
using UnityEngine;
using VehicleDynamics;

namespace VehicleDatabase
{
    using VehicleDatabase.DataModel;

    /// <summary>
    /// Looks up the motor vehicle with the given id in UserData and stores it both as MotorVehicle
    /// and as the base item that VehicleHelper reads variables from.
    /// </summary>
    public class MotorVehicleHelper : VehicleHelper
    {
        public MotorVehicle MotorVehicle { get; private set; }

        public override void Init(UserData userData, int id)
        {
            this.MotorVehicle = userData.motorVehicles.GetById(id);
            this.item = this.MotorVehicle;
        }
    }
}
