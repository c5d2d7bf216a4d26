/*
 * Watches the vehicle's distance from a route and respawns it when it stays too far away. Each
 * Update finds the nearest route point and feeds "distance above MAX_DISTANCE" into an edge
 * filter. When the filter reports a high pulse, a coroutine shows a localized message and waits
 * MAX_TIME seconds. It then requests a respawn at the exercise's first spawn point and resets the
 * filter.
 */
using RouteCreator;
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;
using TrainingManager;
using System.Collections;
using System.Xml.Serialization;

namespace TellaDor.Services.TrainingManager
{
    public class OutOfRouteManager
    {
        /// <summary>
        /// The limit is strict: a distance of exactly 3 does not count as off-route.
        /// </summary>
        private const float MAX_DISTANCE = 3f;
        /// <summary>
        /// The same value is passed to the signal filter and used as the delay before respawning.
        /// </summary>
        private const float MAX_TIME = 3f;

        private readonly NNRoute nnRoute;
        private readonly FilteredSignalEdge signalFilter;

        private readonly TMSpawnPoint spawnPoint;

        private readonly IVehicleSpawnerService vehicleSpawner;
        private readonly IVehicleTransform vehicleTransform;
        private readonly IGUIService guiService;
        private readonly ILocalizationService localizationService;
        private readonly ICoroutineService coroutineService;
        
        private const string RESPAWN_TEST = "locution_1653";

        public OutOfRouteManager(Route route, IVehicleTransform vehicleTransform, IVehicleSpawnerService vehicleSpawner, TmExercise exercise, IGUIService guiService, ILocalizationService localizationService, ICoroutineService coroutineService)
        {
            nnRoute = new NNRoute(route);

            this.vehicleTransform = vehicleTransform;
            this.vehicleSpawner = vehicleSpawner;

            // The exercise must have at least one spawn point, because only index 0 is read.
            spawnPoint = exercise.SpawnPoints[0];

            signalFilter = new FilteredSignalEdge(MAX_TIME, 0.1f);

            this.coroutineService = coroutineService;
            this.guiService = guiService;
            this.localizationService = localizationService;
        }

        public void Update()
        {
            // FindNearest has to run before Distance is read, since Distance reflects the latest
            // search.
            nnRoute.FindNearest(vehicleTransform.Position);
            float distanceToRoute = nnRoute.Distance;

            signalFilter.Update(distanceToRoute > MAX_DISTANCE);

            if (signalFilter.HighPulse)
            {
                // The coroutine is started with this manager as its owner.
                coroutineService.StartCoroutine(this, OutOfRouteRespawn());
            }
        }

        IEnumerator<float> OutOfRouteRespawn()
        {
            PlayAndShowMessage();
            yield return CoroutineUtils.WaitForSeconds(MAX_TIME);

            vehicleSpawner.RequestSpawnAt(spawnPoint.Position, Quaternion.Euler(spawnPoint.Angle));
            
            // The filter is reset only after the respawn request, so the next off-route detection
            // begins from a fresh state.
            signalFilter.Reset();
        }

        private void PlayAndShowMessage()
        {
            string msg = localizationService.Get(RESPAWN_TEST);
            // Any message already shown is hidden before the respawn message is displayed.
            guiService.HideMessage();
            guiService.ShowMessage(msg);
        }
    }
}
