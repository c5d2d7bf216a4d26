/*
 * Holds an ordered list of passengers under its own GameObject, together with a place manager, a
 * graph manager and a single stop-request flag. Transfer hands the first count passengers to a
 * caller-supplied action in steps, and each call starts only the indexes from TransferingCount up
 * to count. As each passenger reports completion, it is removed from the list and given to the
 * receiver from the latest Transfer. OnTransferCompleted is raised once none remain in transfer,
 * and ForceCompleteTransfer abandons a transfer without handing anyone over.
 */
using PathFinding;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;

namespace TellaDor.Services.Passengers
{
    public class PassengersSection : MonoBehaviour, IPassengersSection, IStopRequest
	{
		public PlaceManager PlaceManager { get; private set; }
		public GraphManager GraphManager { get; private set; }
		public int TransferingCount { get; private set; }
		public event Action OnTransferStart;
		public event Action OnTransferCompleted;

        private IPassengerReceiver passengerReceiver;
		private List<IPassenger> passengerList;
        private StopRequest stopRequest;

		public static PassengersSection Create(string name, Transform root)
        {
			// Builds an empty section with no places and no graph.
			return Create(name, root, Enumerable.Empty<PlaceDescriptor>(), null);
		}

		public static PassengersSection Create(string name, Transform root, IEnumerable<PlaceDescriptor> places, Graph graph = null)
		{
			GameObject go = new GameObject(name);
			PassengersSection section = go.AddComponent<PassengersSection>();
            root.AddChildAndResetItsLocalPositionAndRotation(section.transform);
			section.Init(places, graph);
			return section;
		}

		private void Init(IEnumerable<PlaceDescriptor> places, Graph graph) {
            stopRequest = new StopRequest();
			passengerList = new List<IPassenger>();
			PlaceManager = PlaceManager.Create("Place Manager", transform, places);
			GraphManager = GraphManager.Create("Graph Manager", transform, graph);
		}

		public IPassenger this[int i]
        {
			get { return passengerList[i]; }
		}

		public void Transfer(int count, IPassengerReceiver receiver, Action<IPassenger> transferAction)
		{
			// A repeated count does nothing and keeps the receiver from the earlier call.
			if (count == TransferingCount)
				return;

			passengerReceiver = receiver;

			//  If no transfer was in progress when Transfer began then OnTransferStart will be invoked
			bool notifyTransferStart = TransferingCount == 0 && count > 0 && OnTransferStart != null;
			
			// Only indexes start to count-1 are new: with 2 in transfer, count 5 starts indexes 2,
			// 3 and 4. A count below start starts nothing, and Math.Max leaves TransferingCount
			// unchanged. A count above Count throws.
			int start = TransferingCount;
			for (int i = start; i < count; i++) 
			{
				IPassenger p = passengerList[i];
				transferAction(p);
				p.onTransferCompleted += OnPassengerTransferCompleted;
			}
			
			TransferingCount += Math.Max(0, count - start);

			// Raised after TransferingCount is updated, so handlers see the new total.
			if (notifyTransferStart)
				OnTransferStart();
		}

		private void OnPassengerTransferCompleted(IPassenger p)
		{
			TransferingCount--;	
			p.onTransferCompleted -= OnPassengerTransferCompleted;
			passengerList.Remove(p);
			passengerReceiver.Receive(p);

			if (AllTransfered && OnTransferCompleted != null)
				OnTransferCompleted();
		}

		public void ForceCompleteTransfer() {
			// Unhooks the first min(TransferingCount, Count) passengers; for example, 3 in
			// transfer with 2 listed gives indexes 1 and 0. These passengers stay in the list,
			// reach no receiver, and OnTransferCompleted is not raised.
			int min = TransferingCount - 1;

			if (passengerList.Count - 1 < min)
				min = passengerList.Count - 1;

			for (int i = min; i >= 0; i--) {
				IPassenger p = passengerList[i];
				p.onTransferCompleted -= OnPassengerTransferCompleted;
			}

			TransferingCount = 0;
		}


		public bool AllTransfered {
			get { return TransferingCount == 0; }
		}

		public IEnumerator<IPassenger> GetEnumerator()
		{
			return passengerList.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public bool IsEmpty {
			get { return Count == 0; }
		}

		public int Count {
			get { return passengerList.Count; }
		}

		public bool Any {
			get { return Count > 0; }
		}

		public int CountFreePlaces()
		{
			return PlaceManager.CountFreePlaces();
		}

		public void Add(IPassenger p)
		{
			// Reparenting happens before the duplicate check, so a duplicate is moved under this
			// section even when the assertion fails.
			p.SetParent(transform);
			Assert.IsFalse(passengerList.Contains(p), "PassengerList should not contain the passenger");
			passengerList.Add(p);
		}

		public void Remove(IPassenger p)
		{
			Assert.IsTrue(passengerList.Contains(p), "PassengerList should contain the passenger");
			passengerList.Remove(p);
		}

		public void RequestStop() {
			stopRequest.RequestStop();
		}

		public void ClearRequest() {
			stopRequest.ClearRequest();
		}

		public bool IsStopRequested {
			get { return stopRequest.IsStopRequested; }
		}
	}
}
