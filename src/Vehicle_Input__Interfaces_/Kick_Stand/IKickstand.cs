using UnityEngine;

// The project's IKickstand: the public surface of Kickstand, which implements it.
namespace VehicleDynamics
{
    public interface IKickstand
    {
        bool IsMounted { get; }
        void Mount(bool isMounted);
    }
}
