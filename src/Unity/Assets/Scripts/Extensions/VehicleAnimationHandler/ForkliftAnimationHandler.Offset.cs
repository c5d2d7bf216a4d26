// The other half of the partial ForkliftAnimationHandler: the graphic fork's offset from the physics fork, taken at start.
using UnityEngine;

namespace VehicleDynamics
{
    public partial class ForkliftAnimationHandler
    {
        private Vector3 _forkOffset;
    }
}
