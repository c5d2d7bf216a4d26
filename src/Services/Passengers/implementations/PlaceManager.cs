/*
 * Owns a fixed array of Places built from descriptors under a new child of the given root, and
 * picks free places from it. The array is built once in Create, so Count equals the number of
 * descriptors. Each picking query looks only at places whose IsFree is true, and returns null when
 * none are free.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.Passengers
{
    public class PlaceManager : MonoBehaviour, IEnumerable<Place>
    {
		private Place[] places;

		public static PlaceManager Create(string name, Transform root, IEnumerable<PlaceDescriptor> places)
		{
			GameObject go = new GameObject(name);
			root.AddChildAndResetItsLocalPositionAndRotation(go.transform);
			PlaceManager m = go.AddComponent<PlaceManager>();
			m.CreatePlaces(places);
			return m;
		}

		public int Count {
			get { return places.Length; }
		}

		private void CreatePlaces(IEnumerable<PlaceDescriptor> descriptors)
		{
			places = descriptors.Select(CreatePlace).ToArray();
			// Debug.Assert only reports the problem, and creation continues with an empty array.
			Debug.Assert(places.Length != 0, "Created Place Manager without places. Please check", gameObject);
		}

		private Place CreatePlace(PlaceDescriptor d)
		{
			Place p = Place.Create(d);
			p.transform.SetParent(transform);
			return p;
		}

		public int CountFreePlaces()
		{
			return places.Count(p => p.IsFree);
		}

		public Place GetFreePlace()
		{
			return RandomPlace();
		}

		public Place GetBetterPlace(Vector3 pos)
		{
			return BetterPlace(pos);
		}

		public Place GetClosestPlace(Vector3 target) {
			return places
				.Where(p => p.IsFree)
				.OrderBy(p => MathUtils.DistanceXZ(p.Postion, target))
				.FirstOrDefault();
		}

		private Place BetterPlace(Vector3 target) {
			// Seats come first, because true sorts after false and this sort is descending. Within
			// each group, the nearest place on the XZ plane wins. Example: a free seat 4 units
			// away beats a free non-seat place 1 unit away.
			return places
					.Where(p => p.IsFree)
					.OrderByDescending(p => p.Pose == Pose.Seat)
					.ThenBy(p => MathUtils.DistanceXZ(p.Postion, target))
					.FirstOrDefault();
		}


		private Place RandomPlace() {
			return places
					.Where(p => p.IsFree)
					.OrderBy(p => UnityEngine.Random.value)
					.FirstOrDefault();
		}

		public IEnumerator<Place> GetEnumerator()
		{
			return places.Cast<Place>().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
