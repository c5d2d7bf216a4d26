/*
 * Drives a traffic vehicle along a recorded route by turning the route's lane sequence into lane
 * selections for its navigation component. Play must be called first: it stores the lanes and the
 * final point, converts the speed, initializes the traffic AI, hands the parsed path to navigation
 * and adds route gizmos. After that, FixedUpdate caps the rigidbody speed and Update raises
 * onRouteCompleted whenever navigation sits on the route's last lane and waypoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Traffic.scripts;
using TellaDor.Services;
using RouteCreator;

namespace Traffic
{
	public class TrafficRouteFollower : MonoBehaviour
	{
		public string routeName;
		public event Action<TrafficRouteFollower> onRouteCompleted;

		TSLaneInfo[] lanes;
		RouteCreator.RoutePoint lastPoint;
		float maxSpeed;
		Rigidbody rb;
		TSNavigation navigation;
		public List<TSNavigation.TSNextLaneSelection> path;

		public void Play(Route route, TSLaneInfo[] lanes)
		{
			routeName = route.info.name;
			this.lanes = lanes;
			// Assumes a non-empty route.
			lastPoint = route[route.Count - 1];

			// Dividing by 3.6 turns km/h into m/s, so a speed of 36 gives a cap of 10.
			maxSpeed = route.info.speed / 3.6f;

			rb = GetComponent<Rigidbody>();
			path = Parse(route);

			TSTrafficAI ai = GetComponent<TSTrafficAI>();

			ai.InitializeMe();
			navigation = GetComponent<TSNavigation>();

			navigation.AddNextTrackToPath(path);

			var routeGizmos = gameObject.AddComponent<RouteGizmos>();
			routeGizmos.SetRoute(route);
			routeGizmos.drawEdges = true;
			routeGizmos.drawNodes = true;

			HackForParticleEmitter();
		}

		void HackForParticleEmitter()
		{
			var p = GetComponentInChildren<TrafficParticleEmmiter>();
			if (p != null)
				p.InitializeInScene();
		}

		private void Update()
		{
			CheckDistanceToLastPoint();
		}

		void CheckDistanceToLastPoint()
		{
			if (navigation.currentLane == lastPoint.laneId &&
				navigation.currentWaypoint == lastPoint.pointId)
			{
				// The check runs every frame, so the event fires on each frame the vehicle stays
				// on that point, not just once.
				if (onRouteCompleted != null)
					onRouteCompleted(this);
			}
		}

		void FixedUpdate()
		{
			rb.velocity = Vector3.ClampMagnitude(rb.velocity, maxSpeed);
		}



		List<TSNavigation.TSNextLaneSelection> Parse(Route route)
		{
			var list = new List<TSNavigation.TSNextLaneSelection>();

			// Repeated adjacent lane ids collapse to one, and then -1 entries are dropped. For
			// example, 3,3,-1,5,5,3 gives 3,5,3, while 3,-1,3 gives 3,3 because the -1 is removed
			// after collapsing.
			var usedLanes = route
				.Select((point) => point.laneId)
				.ToArray()
				.DistinctAdjacent()
				.Where((id) => id != -1)
				.ToArray();

			for (var i = 0; i < usedLanes.Length; i++)
			{
				var currentLaneId = usedLanes[i];
				var lane = lanes[currentLaneId];

				var noTurningSelection = new TSNavigation.TSNextLaneSelection(currentLaneId);
				list.Add(noTurningSelection);

				if (i == usedLanes.Length - 1)
					continue;

				var nextLaneId = usedLanes[i + 1];
				for (var j = 0; j < lane.connectors.Length; j++)
				{
					var connector = lane.connectors[j];
					if (connector.nextLane == nextLaneId)
					{
						// The connector index tells navigation which exit to take from this lane;
						// if no connector leads to the next lane, no turning entry is added.
						var turningSelection = new TSNavigation.TSNextLaneSelection(currentLaneId, j, true);
						list.Add(turningSelection);
						break;
					}
				}
			}

			return list;
		}

		private void OnDisable()
		{
			// Disabling removes the gizmos added in Play, so a later Play adds a fresh one.
			var routeGizmos = GetComponent<RouteGizmos>();
			if (routeGizmos != null)
				Destroy(routeGizmos);
		}
	}
}
