using UnityEngine;

// The other half of PassengerFactory: where pooled bodies and wheelchairs are parked while unused.
namespace TellaDor.Services.Passengers
{
	public partial class PassengerFactory
	{
		private Vector3 unusedPosition;
	}
}
