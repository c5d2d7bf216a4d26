using PathFinding;
using System;
using UnityEngine;

// The project's IPassenger: the public surface of Passenger, which implements it.
namespace TellaDor.Services.Passengers
{
    public interface IPassenger
    {
        IPassengerAnimationController AnimationController { get; }
        PassengerType Type { get; }
        bool DoHalt { get; set; }
        event Action<IPassenger> onTransferCompleted;
        void Setup(PassengerAnimationController animationController, PassengerType type);
        void Board(GraphManager graphManager, PlaceManager placeManager);
        void Unboard(GraphManager graphManager, PlaceManager placeManager);
        void ReservePlace(Place p);
        void ReleasePlace();
        void SetParent(Transform parent, bool reset = false);
        void SetPositionAndRotation(Vector3 position, Quaternion rotation);
        void NotifyOnTransferCompleted();
        void EnableCollisions();
        void DisableCollisions();
    }
}
