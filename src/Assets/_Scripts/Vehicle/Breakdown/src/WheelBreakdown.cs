// Base of the breakdowns of one wheel (puncture, tyre blast, suspension, alignment): finds the wheel and reads and changes its radius and tyre.
using TellaDor.Vehicles;
using VehiclePhysics;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public abstract class WheelBreakdown : Breakdown
    {
        private int brokenWheelIndex;

        protected int GetWheelIndex(int axle, VehicleBase.WheelPos position)
        {
            brokenWheelIndex = vehicleBase.GetWheelIndex(axle, position);
            return brokenWheelIndex;
        }

        protected VPWheelCollider GetWheel()
        {
            return vehicleBase.wheelState[brokenWheelIndex].wheelCol;
        }

        protected float GetWheelRadius(int wheelIndex)
        {
            return vehicleBase.wheelState[wheelIndex].wheelCol.radius;
        }

        protected void SetWheelRadius(int wheelIndex, float radius)
        {
            vehicleBase.wheelState[wheelIndex].wheelCol.radius = radius;
        }

        protected TireFriction GetTireFriction()
        {
            return vehicleBase.GetWheelTireFriction(brokenWheelIndex);
        }

        protected void SetWheelTireFriction(int wheelIndex, TireFriction friction)
        {
            vehicleBase.SetWheelTireFriction(wheelIndex, friction);
        }
    }
}
