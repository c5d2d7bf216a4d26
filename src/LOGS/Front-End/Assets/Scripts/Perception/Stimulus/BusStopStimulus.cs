/*
 * Tracks one bus stop as a perceived stimulus for an observer. Each Update first recomputes the
 * unit direction and the distance from the observer to the stop's transform. It then raycasts
 * along that direction, only against the stop's own layer, to decide whether the stop is visible
 * and how far away the hit is. The stimulus asks to be forgotten once its transform is gone or it
 * is more than 300 units away.
 */
using Perception;
using Perception.Awareness;
using TellaDor.Services.Passengers;
using UnityEngine;
using UnityEngine.Assertions;

namespace Perception.Stimulus
{
	public class BusStopStimulus : StimulusBase
	{
		public  float                       distance;
		public  float                       minDistance;
		public  bool                        isVisible;

		private const float MAX_DISTANCE = 300f;

		private         Transform           t;
		private         string              cachedName;
		public          MultiTag multiTag;

		public override object Source => t;

		public string Name => cachedName;

		public Vector3 Position => t.position;

		public BusStopStimulus(Transform t, IAwareness awareness) : base(Type.BusStop, awareness) 
		{
			this.t              = t;
			this.cachedName     = t.name;
			this.multiTag = t.gameObject.GetComponentInParent<MultiTag>();
		}

		public override bool IsSameSource(object other)
		{
			Assert.IsTrue(other is Transform);
			return base.IsSameSource(other);
		}

		public override void Update()
		{
			CalculateDirectionAndDistance();
			CalculateIsVisibleAndMinDistance();
		}

		public override float YAngleDiff()
		{
			// Flattens the observer's forward onto the stop's up plane, then returns the unsigned
			// angle to the stop's forward, in degrees from 0 to 180.
			Vector3 aux = Vector3.ProjectOnPlane(awareBy.Forward, t.up);
			return Vector3.Angle(t.forward, aux);
		}

		private void CalculateDirectionAndDistance()
		{
			var targetPosition = t.position;
			var startPos       = awareBy.Position;
			direction    = targetPosition - startPos;
			distance     = Vector3.Distance(awareBy.Position, t.position);
			direction   /= distance;
		}

		private void CalculateIsVisibleAndMinDistance()
		{
			isVisible      = true;

			// The ray is made 10% longer than the measured distance so it can reach past the
			// stop's pivot (distance 100 gives a ray length of 110).
			float rayLength     = distance * 1.1f;
			int layer              = this.t.gameObject.layer;
			var layerMask          = 1 << layer;

			// When nothing is hit, isVisible stays true and minDistance keeps its previous value.
			if (Physics.Raycast(awareBy.Position, direction, out RaycastHit hit, rayLength, layerMask, QueryTriggerInteraction.Ignore))
			{
				isVisible   = hit.collider.transform == t;
				minDistance = isVisible ? hit.distance : distance;
			}
		}

		public override bool ShouldBeForgotten()
		{
			if (ObjectUtil.IsNull(t)) return true;
			return distance > MAX_DISTANCE;
		}
	}
}
