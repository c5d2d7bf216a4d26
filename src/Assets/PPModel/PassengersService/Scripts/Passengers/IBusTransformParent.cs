using TellaDor.Services.Passengers.Managers;
using UnityEngine;
using VehicleDynamics;
using Zenject;

// The project's IBusTransformParent: the public surface of BusTransformParent, which implements it.
namespace TellaDor.Services.Passengers
{
    public interface IBusTransformParent
    {
        Transform Root { get; }
        void Init();
        void Finish();
        void AddChild(Transform t);
    }
}
