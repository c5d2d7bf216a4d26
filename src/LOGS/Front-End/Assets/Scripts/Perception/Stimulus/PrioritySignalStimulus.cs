/*
 * Describes a stop sign or traffic light that a perceiver met at an intersection, together with
 * its progress through that intersection. The constructors set the signal type and record a
 * timestamp when the status is Seen or Finished. Refresh copies state from a stimulus of the same
 * source. Update recomputes the stop, traffic light and colour outputs. ShouldBeForgotten drops
 * Finished stimuli at once and Seen ones after LifeTime seconds.
 */
using Perception.Awareness;
using UnityEngine;

namespace Perception.Stimulus
{
	public class PrioritySignalStimulus : StimulusBase
	{
		/// <summary>
		/// This is the number of seconds a Seen stimulus is kept after its timestamp.
		/// </summary>
		private const float LifeTime = 5f;
		
		public enum IntersectionStatus
		{
			Seen,
			Doing,
			Finished,
			None,
		}

		public enum SignalType
		{
			Stop,
			TrafficLight
		}

		public SignalType           signalType;
		public IntersectionStatus   Status            { get; private set; }
		public bool                 ShouldStop        { get; private set; }
		public bool                 ShouldDoTrafficLight { get; private set; }
		public TSTrafficLight.LightType     TrafficLightColor { get; private set; }
		public TSTrafficLight       trafficLight;
	
		/// <summary>
		/// The source is the signal type, so any two stops, or any two traffic lights, count as the
		/// same source.
		/// </summary>
		public override object Source => signalType;

		public override bool IsSameSource(object other)
		{
			// The argument must be a boxed SignalType; any other type makes the cast throw.
			return (SignalType)other == (SignalType)Source;
		}

		/// <summary>
		/// This holds Time.timeSinceLevelLoad from construction, and only for the Seen or Finished
		/// statuses; it stays 0 otherwise.
		/// </summary>
		private float finishedTimeStamp = 0;
		
		public PrioritySignalStimulus(IntersectionStatus status, IAwareness awareBy) : base(Type.Traffic_Signal, awareBy)
		{
			signalType = SignalType.Stop;
			Status     = status;
			CheckFinish();
		}
		
		public PrioritySignalStimulus(TSTrafficLight trafficLight, IntersectionStatus status, IAwareness awareBy) : base(Type.Traffic_Signal, awareBy)
		{
			signalType = SignalType.TrafficLight;
			Status     = status;
			this.trafficLight = trafficLight;
			CheckFinish();
		}

		public override void Refresh(StimulusBase stimulus)
		{
			base.Refresh(stimulus);
			// The argument must be a PrioritySignalStimulus; otherwise the as-cast gives null and
			// the next line throws. The timestamp is copied rather than stamped again.
			var trafficSignalStimulus = stimulus as PrioritySignalStimulus;
			finishedTimeStamp = trafficSignalStimulus.finishedTimeStamp;
			signalType = trafficSignalStimulus.signalType;
			trafficLight = trafficSignalStimulus.trafficLight;
			Status     = trafficSignalStimulus.Status;
		}

		private void CheckFinish()
		{
			if (Status == IntersectionStatus.Finished || Status == IntersectionStatus.Seen)
			{
				finishedTimeStamp = Time.timeSinceLevelLoad;
			}
		}
		
		public override void Update()
		{
			CalculateStop();
			CalculateTrafficLight();
		}

		private void CalculateStop()
		{
			if (signalType != SignalType.Stop)
			{
				// ShouldStop is cleared only for non-stop signals; for a stop, once it is set it
				// stays true.
				ShouldStop = false;
			}
			else if (doSignalAffectToPerceptor())
			{
				ShouldStop = true;
			}
		}
		
		private void CalculateTrafficLight()
		{
			if (!doSignalAffectToPerceptor()) return;
			
			ShouldDoTrafficLight = signalType == SignalType.TrafficLight;
			// The colour is read from the light entry at index lightToPlay, and only for
			// traffic-light signals.
			if (ShouldDoTrafficLight) TrafficLightColor = trafficLight.lights[trafficLight.lightToPlay].lightType;
		}

		private bool doSignalAffectToPerceptor()
		{
			return true;
		}

		public override bool ShouldBeForgotten()
		{
			// For example, with a Seen stamp of 10 and a CurrentTime of 16, the difference is 6,
			// which is more than 5, so the stimulus is forgotten; at 14 it is kept.
			return Status == IntersectionStatus.Finished || (Status == IntersectionStatus.Seen && CurrentTime - finishedTimeStamp > LifeTime);
		}
	}
}
