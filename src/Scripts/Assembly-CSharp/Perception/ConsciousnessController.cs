/*
 * Stores stimuli in a dictionary holding one list per stimulus type, and lets callers add,
 * refresh, look up and remove them. Init (or CreateCollection) must run before any add or lookup,
 * because every accessor indexes the dictionary directly and a missing type key throws. Each
 * frame, Update first drops the stimuli whose ShouldBeForgotten returns true and then updates the
 * rest. A lookup by source returns the first stimulus in that type's list whose IsSameSource
 * matches.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Perception.Stimulus;

namespace Perception
{
	/*
	 * Receives all stimulus placed in the GameObject.
	 * 
	 * Keeps a stimulus collection, it could control the stimulus forgetting and other things in a future.
	 * 
	 */

	public class ConsciousnessController : MonoBehaviour
	{
		public Dictionary<StimulusBase.Type, List<StimulusBase>> stimuli = new Dictionary<StimulusBase.Type, List<StimulusBase>>();

		/*
		 * Initializes the dictionary with lists for each category of Stimulus
		 */
		public void Init()
		{
			CreateCollection();
		}

		public void CreateCollection()
		{
			foreach (StimulusBase.Type type in EnumUtils.GetValues<StimulusBase.Type>())
			{
				// Assigning by index replaces any existing list, so calling CreateCollection again
				// discards all stored stimuli.
				stimuli[type] = new List<StimulusBase>();
			}
		}

		private void Update()
		{
			foreach (KeyValuePair<StimulusBase.Type, List<StimulusBase>> kvp in stimuli)
			{
				var collection = kvp.Value;

				// Removal comes before the update loop, so a stimulus is not updated on the frame
				// it is forgotten.
				collection.RemoveAll(stimulus => stimulus.ShouldBeForgotten());

				for (int i = 0; i < collection.Count; i++)
				{
					collection[i].Update();
				}
			}
		}

		//
		// Getters/Setters public functions
		//
		public void RefreshStimulus<T>(T stimulus) where T : StimulusBase
		{
			// A stimulus of the same type and source is refreshed in place, so repeated reports
			// from one source update one entry instead of piling up; otherwise the new object is
			// appended.
			StimulusBase oStimulus = GetStimulus(stimulus.type, stimulus.Source);

			if (ObjectUtil.IsNotNull(oStimulus))
				oStimulus.Refresh(stimulus);
			else AddStimulus(stimulus);
		}

		public void AddStimulus<T>(T stimulus) where T : StimulusBase
		{
			stimuli[stimulus.type].Add(stimulus);
		}

		public void AddSingleStimulus<T>(T stimulus) where T : StimulusBase
		{
			// Clearing first leaves this stimulus as the only entry of its type.
			stimuli[stimulus.type].Clear();
			AddStimulus(stimulus);
		}

		public void RemoveStimulus(StimulusBase stimulus)
		{
			stimuli[stimulus.type].Remove(stimulus);
		}

		public void RemoveStimulusBySource(StimulusBase.Type type, System.Object source)
		{
			var foundSt = GetStimulus(type, source);
			if (ObjectUtil.IsNotNull(foundSt))
				RemoveStimulus(foundSt);
		}

		public StimulusBase GetStimulus(StimulusBase.Type type, System.Object source)
		{
			// Returns null when no stimulus of that type matches the source.
			return stimuli[type].FirstOrDefault(st => st.IsSameSource(source));
		}

		public T GetStimulus<T>(StimulusBase.Type type, System.Object source) where T : StimulusBase
		{
			// A null match casts to null, but a match of another subclass throws
			// InvalidCastException.
			return (T) stimuli[type].FirstOrDefault(st => st.IsSameSource(source));
		}

        public IEnumerable<T> GetStimuliByType<T>(StimulusBase.Type type) where T : StimulusBase
        {
            // Cast is lazy: it walks the live list only when enumerated, so a wrong-typed entry
            // throws at that point, and changing the list during enumeration throws too.
            return stimuli[type].Cast<T>();
        }

        public IEnumerable<StimulusBase> GetAllStimuli()
        {
            // Lazily concatenates every type's list in dictionary order.
            return stimuli.SelectMany(k => k.Value);
        }

        public IEnumerable<SightStimulus> GetSightStimuli()
        {
            return GetStimuliByType<SightStimulus>(StimulusBase.Type.Sight);
        }

        public IEnumerable<BusStopStimulus> GetBusStopStimuli()
        {
            return GetStimuliByType<BusStopStimulus>(StimulusBase.Type.BusStop);
        }

        public IEnumerable<PrioritySignalStimulus> GetTrafficSignalStimuli()
        {
            return GetStimuliByType<PrioritySignalStimulus>(StimulusBase.Type.Traffic_Signal);
        }

        public IEnumerable<TrafficVehicleStimulus> GetTrafficVehicleStimuli()
        {
            return GetStimuliByType<TrafficVehicleStimulus>(StimulusBase.Type.Traffic_Vehicle);
        }

        public IEnumerable<RoadStimulus> GetTrafficRoadStimuli()
        {
            return GetStimuliByType<RoadStimulus>(StimulusBase.Type.Traffic_Road);
        }

        public IEnumerable<TrafficReservedNodeStimulus> GetTrafficNodeStimuli()
        {
            return GetStimuliByType<TrafficReservedNodeStimulus>(StimulusBase.Type.Traffic_Node);
        }

        //
        // Private functions
        //

        void OnDestroy()
		{
			DestroyStimuli();
		}

		void DestroyStimuli()
		{
			foreach (KeyValuePair<StimulusBase.Type, List<StimulusBase>> kvp in stimuli)
			{
				var collection = kvp.Value;
				collection.Clear();
				collection = null;
			}

			stimuli.Clear();
			// After this the dictionary is null, so any later call on this component throws a
			// NullReferenceException.
			stimuli = null;
		}
	}
}
