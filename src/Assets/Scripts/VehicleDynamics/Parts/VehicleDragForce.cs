// The air drag of a vehicle: the project's drag force measured on the vehicle's own rigidbody and size box.
using UnityEngine;

namespace VehicleDynamics
{
    public class VehicleDragForce : BaseDragForce, IVehicleReliant
    {
        private IVehicleSizeQuery size;

        public void SetVehicle(Vehicle v)
        {
            size = v.VehicleSizeQuery;
            SetRigidbody(v.VehicleBase.cachedRigidbody);
            Init();
        }

        protected override Vector3[] GetVertices()
        {
            return size != null ? size.GetWorldCorners() : new Vector3[0];
        }

        protected override Vector3 GetCenter()
        {
            return size != null ? size.GetCenter() : transform.position;
        }
    }
}
