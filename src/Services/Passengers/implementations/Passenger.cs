/*
 * Gives the passenger's animation controller and navigation managers to a PlayMaker state machine,
 * then drives boarding or unboarding by sending that machine events. Setup has to run before Board
 * or Unboard so the state machine already holds its animator. The passenger also keeps one
 * reserved Place, passes collision toggles on to its collider, and raises onTransferCompleted when
 * told that the transfer has ended.
 */
using System;
using UnityEngine;
using PathFinding;

namespace TellaDor.Services.Passengers
{

	public class Passenger : MonoBehaviour, IPassenger
	{
		[SerializeField] private PlayMakerFSM fsm;
		[SerializeField] private PassengerCollider passengerCollider;
		public IPassengerAnimationController AnimationController { get; private set; }
		public PassengerType Type { get; private set; }
		public bool DoHalt { get; set; }

		private Place myPlace;

		public event Action<IPassenger> onTransferCompleted;

		public void Setup(PassengerAnimationController animationController, PassengerType type)
		{
			Type = type;
			AnimationController = animationController;
			// Values are looked up by name, so this string must match an object variable declared
			// on the state machine.
			SetVariableInFsm("Animator", animationController);
		}

		public void Board(GraphManager graphManager, PlaceManager placeManager)
		{
			// Both managers are written before the event is sent, so the states entered on BOARD
			// already see them.
			SetVariableInFsm("GraphManager", graphManager);
			SetVariableInFsm("PlaceManager", placeManager);
			fsm.SendEvent("BOARD");
		}

		public void Unboard(GraphManager graphManager, PlaceManager placeManager)
		{
			SetVariableInFsm("GraphManager", graphManager);
			SetVariableInFsm("PlaceManager", placeManager);
			fsm.SendEvent("UNBOARD");
		}

		public void ReservePlace(Place p)
		{
			myPlace = p;
			myPlace.Reserve();
		}

		public void ReleasePlace()
		{
			// With no place held this only clears the field, so it can run more than once.
			if (myPlace != null)
				myPlace.Release();
			myPlace = null;
		}

		public void SetParent(Transform parent, bool reset = false)
		{
			transform.SetParent(parent);

			// Without reset, Unity's SetParent keeps the world position and rotation. With reset,
			// the ResetLocalTransform extension is applied after reparenting.
			if (reset)
				transform.ResetLocalTransform();
		}

		public void SetPositionAndRotation(Vector3 position, Quaternion rotation) {
			transform.SetPositionAndRotation(position, rotation);
		}

		private void SetVariableInFsm(string variableName, UnityEngine.Object value)
		{
			fsm.FsmVariables.GetFsmObject(variableName).Value = value;
		}

		public void NotifyOnTransferCompleted() {
            if (onTransferCompleted != null)
                onTransferCompleted(this);
        }

		public void EnableCollisions()
        {
			passengerCollider.EnableCollisions();
		}

		public void DisableCollisions()
        {
			passengerCollider.DisableCollisions();
		}
	}
}
