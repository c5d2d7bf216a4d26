/*
 * A PlayMaker action that picks a seat or standing place for a passenger. It asks the PlaceManager
 * for a place near the origin component's world position. It then writes the place, its Pose, and
 * its world position and rotation into FSM variables, and finishes in the same frame.
 */
namespace TellaDor.Services.Passengers.FSM
{
	[HutongGames.PlayMaker.ActionCategory("Passenger")]
	public class GetPlace : HutongGames.PlayMaker.FsmStateAction
	{
		/// <summary>
		/// Chooses which PlaceManager query runs. It is hidden from the inspector, so it is set by
		/// other means, and only 0 and 1 are accepted.
		/// </summary>
		[UnityEngine.HideInInspector]
		public int option;

		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.ObjectType(typeof(UnityEngine.Component))]
		public HutongGames.PlayMaker.FsmObject origin;

		[HutongGames.PlayMaker.ObjectType(typeof(PlaceManager))]
		[HutongGames.PlayMaker.RequiredField]
		public HutongGames.PlayMaker.FsmObject placeManager;

		[HutongGames.PlayMaker.ActionSection("Store")]
		[HutongGames.PlayMaker.ObjectType(typeof(Place))]
		[HutongGames.PlayMaker.RequiredField]
		public HutongGames.PlayMaker.FsmObject place;

		[HutongGames.PlayMaker.ObjectType(typeof(Pose))]
		public HutongGames.PlayMaker.FsmEnum pose;
		public HutongGames.PlayMaker.FsmVector3 targetPosition;
		public HutongGames.PlayMaker.FsmQuaternion targetRotation;

		public override void OnEnter()
		{
			var place = DoGetPlace();

			this.place.Value = place;
			this.pose.Value = place.Pose;
			this.targetPosition.Value = place.transform.position;
			this.targetRotation.Value = place.transform.rotation;

			Finish();
		}

		private Place DoGetPlace()
		{
			var placeManagerReference = placeManager.Value as PlaceManager;
			var originTransform = (origin.Value as UnityEngine.Component).transform;
			var position = originTransform.position;
			// 0 uses GetBetterPlace, 1 uses GetClosestPlace, and any other value throws before
			// OnEnter writes any output.
			switch (option)
			{
				case 0:
					return placeManagerReference.GetBetterPlace(position);
				case 1:
					return placeManagerReference.GetClosestPlace(position);
				default:
					throw new System.ArgumentOutOfRangeException("option", "Option not valid");
			}
		}
	}
}
