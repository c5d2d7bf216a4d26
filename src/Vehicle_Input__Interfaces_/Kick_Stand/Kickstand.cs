using UnityEngine;

namespace VehicleDynamics
{
    public class Kickstand : IKickstand
    {
        public bool IsMounted { get; private set; }
        public Kickstand()
        {
            IsMounted = false;
        }
        // The Kickstand component is not a MonoBehaviour Component itself.
        public void Mount(bool isMounted)
        {
            IsMounted = isMounted;
        }
    }
}
