/*
 * Provides one child object of the main vehicle, Root, under which passenger objects are parented.
 * Init must run before AddChild, which reparents a transform under Root and resets its local
 * transform.
 */
using TellaDor.Services.Passengers.Managers;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Passengers
{
    public class BusTransformParent : MonoBehaviour, IPassengersServiceManager, IBusTransformParent
    {
        [Inject] private IVehicleService vehicleService;

        public Transform Root { get; private set; }

        public void Init()
        {
            Root = new GameObject("Passenger Service").transform;
            vehicleService.MainVehicle.AddChild(Root);
            TransformUtils.ResetLocalTransform(Root);
        }

        public void Finish() { }

        public void AddChild(Transform t)
        {
            t.SetParent(Root);
            TransformUtils.ResetLocalTransform(t);
        }
    }
}
