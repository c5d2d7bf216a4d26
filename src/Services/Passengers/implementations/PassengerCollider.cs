/*
 * Switches a passenger's CharacterController on or off, setting both its enabled flag and its
 * collision detection in the same call.
 */
using UnityEngine;

namespace TellaDor.Services.Passengers
{
	public class PassengerCollider : MonoBehaviour
	{
		[SerializeField] private CharacterController passengerCollider;

		public void EnableCollisions()
        {
			passengerCollider.enabled = true;
			passengerCollider.detectCollisions = true;
		}

		public void DisableCollisions()
        {
			passengerCollider.enabled = false;
			passengerCollider.detectCollisions = false;
		}
	}
}
