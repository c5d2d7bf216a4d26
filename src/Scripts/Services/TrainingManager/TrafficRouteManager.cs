/*
 * Drives scripted traffic for a list of routes. One Spawner per route spawns vehicles through the
 * traffic service, attaches a TrafficRouteFollower that drives each vehicle along the route, and
 * releases the vehicle when it finishes or is stopped. All spawners share the lane table read once
 * from the scenery's traffic spawner at construction. Callers address routes by name with Play and
 * Stop, and Finalize stops every spawner and drops the array, so it must be the last call.
 * Spawning and waiting run as coroutines owned by each Spawner through the coroutine service.
 */
using RouteCreator;
using TellaDor.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Traffic;
using UnityEngine;
using VehicleFactory;

namespace TellaDor.Services.TrainingManager
{
    public class TrafficRouteManager
    {
        /// <summary>
        /// One entry per route passed in, in the same order; null after Finalize.
        /// </summary>
        private Spawner[] spawners;

        public TrafficRouteManager(IList<Route> routes
            , IGlobalSceneryService sceneryService
            , ITrafficService trafficService
            , ICoroutineService coroutineService
            )
        {
            spawners = routes.Select(r => new Spawner(r, trafficService
                , sceneryService.SceneryData.trafficSpawner.manager.lanes
                , coroutineService)).ToArray();
        }

        public void Play(string routeName)
        {
            Spawner spawner = GetSpawner(routeName);
            spawner.Play();
        }

        public void Stop(string routeName)
        {
            Spawner spawner = GetSpawner(routeName);
            spawner.Stop();
        }

        private Spawner GetSpawner(string routeName)
        {
            // Matches on the route info name; First throws InvalidOperationException when no route
            // has this name, and with duplicate names only the earliest route is reached.
            return spawners.First(spawner => spawner.RouteName == routeName);
        }

        public void Finalize()
        {
            foreach (Spawner spawner in spawners)
            {
                spawner.Finalize();
            }
            spawners = null;
        }

        /// <summary>
        /// Runs one route. playGeneration works as a cancellation counter: each loop or pending
        /// spawn remembers the value it started with, and Stop increments it so they know they are
        /// stale and end.
        /// </summary>
        class Spawner
        {
            private readonly Route route;
            private readonly ITrafficService trafficService;
            private readonly TSLaneInfo[] lanes;
            private readonly ICoroutineService coroutineService;
            /// <summary>
            /// Followers currently driving the route; a follower is added once its spawn completes
            /// and removed when it finishes or is stopped.
            /// </summary>
            private List<TrafficRouteFollower> playingVehicles;
            private int playGeneration;

            public string RouteName { get { return route.info.name; } }

            public Spawner(Route route
                , ITrafficService trafficService
                , TSLaneInfo[] lanes
                , ICoroutineService coroutineService)
            {
                this.route = route;
                this.trafficService = trafficService;
                this.lanes = lanes;
                this.coroutineService = coroutineService;
                playingVehicles = new List<TrafficRouteFollower>();
            }

            public void Play()
            {
                StartCoroutine(_Play());
            }

            private System.Collections.Generic.IEnumerator<float> _Play()
            {
				// An amount of zero spawns a single vehicle without waiting. Any other value keeps
				// spawning one vehicle at a time, waiting for each spawn to finish and then
				// frecuency seconds, until Stop bumps playGeneration.
				if (route.info.amount == 0)
				{
					StartCoroutine(_CreateAVehicleAndPlay());
				}
				else
				{
					int generation = playGeneration;
					// Checked only once per cycle, so after Stop the current spawn and wait run to
					// the end before the loop exits; that stale spawn is released by
					// _CreateAVehicleAndPlay.
					while (generation == playGeneration)
					{
						yield return WaitUntilDone(_CreateAVehicleAndPlay());
						yield return CoroutineUtils.WaitForSeconds(route.info.frecuency);
					}
				}
            }

            private void CreateAVehicleAndPlay()
            {
                coroutineService.StartCoroutine(this, _CreateAVehicleAndPlay());
            }

            private System.Collections.Generic.IEnumerator<float> _CreateAVehicleAndPlay()
            {
                int generation = playGeneration;
                CoroutineResult<TSTrafficAI> coroutineResult = new CoroutineResult<TSTrafficAI>();
                yield return WaitUntilDone(_Create(coroutineResult));
                TSTrafficAI trafficVehicle = coroutineResult.result;
                // Stop may have run while the spawn was pending; the vehicle is then handed
                // straight back instead of being added to a list Stop has already emptied.
                if (generation != playGeneration)
                {
                    trafficService.ReleaseTrafficEntity(trafficVehicle);
                    yield break;
                }
                TrafficRouteFollower playingVehicle = trafficVehicle.gameObject
                    .AddComponent<TrafficRouteFollower>();
                playingVehicle.onRouteCompleted += RouteCompletedHandler;
                playingVehicle.Play(route, lanes);
                playingVehicles.Add(playingVehicle);
            }

            private System.Collections.Generic.IEnumerator<float> _Create(CoroutineResult<TSTrafficAI> coroutineResult)
            {
                TrafficVehicleInfo.Id id = PickRandom();
                RoutePoint routePoint = route[0];
                Vector3 position = routePoint.position;
                Quaternion rotation = route.InitialRotation();
                int laneId = routePoint.laneId;
                int pointId = routePoint.pointId;
                // The service writes the spawned TSTrafficAI into coroutineResult, which
                // _CreateAVehicleAndPlay reads after this wait.
                yield return WaitUntilDone(trafficService.SpawnTrafficEntity(id, position, rotation, laneId, pointId, coroutineResult));
            }

            private TrafficVehicleInfo.Id PickRandom()
            {
                // Picks one entry of the route's vehicleType collection and casts it to the
                // vehicle id enum.
                return (TrafficVehicleInfo.Id)CollectionUtils.RandomPick(route.info.vehicleType);
            }

            public void Stop(TrafficRouteFollower playingVehicle)
            {
                // Unity's overloaded == also treats an already destroyed follower as null here.
                if (playingVehicle == null) return;
                playingVehicle.onRouteCompleted -= RouteCompletedHandler;
                // The TSTrafficAI is read before the follower component is destroyed, and the
                // unsubscribe above keeps this spawner's handler from being called by that
                // follower again.
                var entity = playingVehicle.GetComponent<TSTrafficAI>();
                playingVehicles.Remove(playingVehicle);
                UnityEngine.Object.Destroy(playingVehicle);
                trafficService.ReleaseTrafficEntity(entity);
            }

            private void RouteCompletedHandler(TrafficRouteFollower follower)
            {
                Stop(follower);

                // With LOOP, a fresh vehicle starts from the first route point once the previous
                // one has been released; other loop types spawn no replacement.
                if (route.info.loopType == LoopType.LOOP)
                {
                    CreateAVehicleAndPlay();
                }
            }

            public void Stop()
            {
                playGeneration++;
                // Iterates over a copy because Stop(follower) removes entries from
                // playingVehicles, which would break a foreach over the live list.
                foreach (TrafficRouteFollower playingVehicle in playingVehicles.ToArray())
                {
                    Stop(playingVehicle);
                }
            }

            public void Finalize()
            {
                Stop();
                playingVehicles.Clear();
                playingVehicles = null;
            }

            private float WaitUntilDone(System.Collections.Generic.IEnumerator<float> operation)
            {
                // Starts operation as a coroutine owned by this spawner and returns the value
                // that, when yielded, suspends the caller until that coroutine finishes.
                return coroutineService.WaitUntilDone(this, StartCoroutine(operation));
            }

            private System.Collections.Generic.IEnumerator<float> StartCoroutine(System.Collections.Generic.IEnumerator<float> operation)
            {
                return coroutineService.StartCoroutine(this, operation);
            }
        }
    }
}
