/*
 * A PlayMaker action that either reserves a given place for a passenger or releases the
 * passenger's current one, then finishes immediately.
 */
namespace TellaDor.Services.Passengers.FSM
{
	[HutongGames.PlayMaker.ActionCategory("Passenger")]
	public class ReservePlace : HutongGames.PlayMaker.FsmStateAction
	{
		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.ObjectType(typeof(Passenger))]
		public HutongGames.PlayMaker.FsmObject passenger;

		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.ObjectType(typeof(Place))]
		public HutongGames.PlayMaker.FsmObject place;

		[HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.FsmBool)]
		public HutongGames.PlayMaker.FsmBool reserve;

		public override void OnEnter()
		{
			var placeRef = place.Value as Place;
			var passengerRef = passenger.Value as Passenger;
			
			// When reserve is false, the place variable is read but not used, because ReleasePlace
			// takes no argument.
			if (reserve.Value)
			{
				passengerRef.ReservePlace(placeRef);
			}
			else
			{
				passengerRef.ReleasePlace();
			}

			Finish();
		}
	}
}
