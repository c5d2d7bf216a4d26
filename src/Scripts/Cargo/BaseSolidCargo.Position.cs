// The other half of the partial BaseSolidCargo: the cargo's middle point and its local position, which the load tweens move.
using UnityEngine;

namespace VehicleDynamics
{
    public abstract partial class BaseSolidCargo
    {
        [SerializeField]
        protected Vector3 middle;

        public Vector3 LocalPosition => transform.localPosition;

        public void SetLocalPosition(Vector3 localPosition)
        {
            transform.localPosition = localPosition;
        }
    }
}
