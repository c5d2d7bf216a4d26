// The fifth wheel of a tractor unit: couples the trailer through its joint; the coupling state is what the HUD and bus read.
using UnityEngine;

namespace VehicleDynamics
{
    public class FifthWheel : MonoBehaviour, IFifthWheel
    {
        [SerializeField] private ConfigurableJoint coupling;
        [SerializeField] private bool isCoupled = true;

        public bool IsCoupled => isCoupled;

        public void SetState(bool coupled)
        {
            isCoupled = coupled;
            if (coupling == null) return;
            // Coupled again, the trailer is brought onto the hitch; the joint's locked motions hold it there, free they let it go.
            if (coupled) coupling.transform.position += coupling.connectedBody.transform.TransformPoint(coupling.connectedAnchor) - coupling.transform.TransformPoint(coupling.anchor);
            coupling.xMotion = coupling.yMotion = coupling.zMotion = coupled ? ConfigurableJointMotion.Locked : ConfigurableJointMotion.Free;
        }

        public void SetCoupling(ConfigurableJoint joint) => coupling = joint;
    }
}
