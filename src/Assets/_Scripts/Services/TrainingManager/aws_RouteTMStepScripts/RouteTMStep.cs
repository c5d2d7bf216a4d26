/*
 * Training step that sets up route handling for an exercise. It is added when the user vehicle's
 * route has points or the exercise has traffic routes. InitializeInScene builds an out-of-route
 * manager and an instructions manager for the user route, and a traffic route manager for traffic
 * routes. Update drives the first two each frame except while the vehicle is spawning. Traffic
 * routes are played and stopped by name through the traffic manager.
 */
using System.Xml.Serialization;
using TrainingManager;
using RouteCreator;
using TellaDor.Services.Locutions;
using UnityEngine;
using VehicleDynamics;
using TellaDor.Services.Traffic;
using Zenject;

namespace TellaDor.Services.TrainingManager
{
    public class RouteTMStep : BaseTrainingManagerStep
    {
        [Inject]
        private IVehicleService vehicleService;
        [Inject]
        private IVehicleSpawnerService vehicleSpawner;
        [Inject]
        private IGlobalLocutionService locutionService;
        [Inject]
        private IGUIService guiService;
        [Inject]
        private IGlobalSceneryService globalSceneryService;
        [Inject]
        private ITrafficService trafficeService;
        [Inject]
        private ILocalizationService localizationService;
        [Inject]
        private ICoroutineService coroutineService;

        private OutOfRouteManager outOfRouteManager;
        private InstructionsManager instructionsManager;

        private TrafficRouteManager trafficeRouteManager;

        /// <summary>
        /// This order value places the step relative to the other training steps.
        /// </summary>
        public override int GetOrder()
        {
            return 1;
        }

        public override bool ShouldAddStep(IExerciseConfiguration exerciseConfiguration)
        {
            var routes = exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.Routes;
            Route route = routes.userVehicle;
            // This check matches the two branches in InitializeInScene, so a step added only for
            // traffic routes has no out-of-route or instructions manager.
            return route.HasPoints || routes.HasTrafficRoutes;
        }

        public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            var routes = exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.Routes;

            Route route = routes.userVehicle;
            if (route.HasPoints)
            {
                // The main vehicle must already exist here; the one transform it provides is
                // shared by both route managers.
                IVehicleTransform vehicleTransform = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleTransform>();

                TmExercise exercise = exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise;
                outOfRouteManager = new OutOfRouteManager(route, vehicleTransform, vehicleSpawner, exercise, guiService, localizationService, coroutineService);

                instructionsManager = new InstructionsManager(route, vehicleService, vehicleTransform, locutionService, guiService, localizationService);
            }

            if (routes.HasTrafficRoutes)
            {           
                trafficeRouteManager = new TrafficRouteManager(routes.GetTrafficRoutes(), globalSceneryService, trafficeService, coroutineService);
            }
        }

        /// <summary>
        /// Only usable when the exercise had traffic routes, because the traffic manager is created
        /// only in that case.
        /// </summary>
        public void PlayTrafficRoute(string routeName)
        {
            trafficeRouteManager.Play(routeName);
        }

        public void StopTrafficRoute(string routeName)
        {
            trafficeRouteManager.Stop(routeName);
        }

        public override void Update()
        {
            // While the vehicle is spawning, neither manager reacts to its position, including the
            // out-of-route respawn logic.
            if (vehicleService.IsSpawning)
                return;

            if (outOfRouteManager != null) outOfRouteManager.Update();
            if (instructionsManager != null) instructionsManager.Update();
        }

        public override void FinalizeInScene()
        {
            // Only the instructions and traffic managers are finalized; the out-of-route manager
            // needs no shutdown call.
            if (instructionsManager != null) instructionsManager.Finalize();
            if(trafficeRouteManager!= null) trafficeRouteManager.Finalize();
        }
    }
}
