/*
 * Breaks the fifth wheel by setting the state of the IFifthWheel interior component to false and
 * repairs it by setting it to true, each time before the base call updates the flag and raises the
 * event.
 */
using TellaDor.Vehicles;
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class FifthWheelBroken : Breakdown
    {
        private IFifthWheel fifthWheel;

        public override Id Id
        {
            get
            {
                return Id.FifthWheelBroken;
            }
        }

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            // Any vehicle that is not a MotorVehicle has enabled set to false, though the
            // component lookup below still runs.
            if (!(userVehicle is MotorVehicle))
            {
                enabled = false;
            }
            fifthWheel = vehicle.GetInteriorComponent<IFifthWheel>();
        }

        public override void Break()
        {
            fifthWheel.SetState(false);
            base.Break();
        }

        public override void Repair()
        {
            fifthWheel.SetState(true);
            base.Repair();
        }
    }
}
