using UnityEngine;

// The project's saved state of a respawnable scene object: its start pose and, per body (itself or each child), the
// pose, rigidbody and fixed joint it had.
public partial class StatefulGODescriptor
{
    private Vector3 m_initialPosition;
    private Quaternion m_initialRotation;
    private GOState[] goStates;

    private class GOState
    {
        public Rigidbody ownRigidbody;
        public bool composedGO;
        public Vector3 position;
        public Quaternion rotarion;
        public bool hasJoint;
        public Rigidbody connectedBody;
        public float breakforce;
    }
}
