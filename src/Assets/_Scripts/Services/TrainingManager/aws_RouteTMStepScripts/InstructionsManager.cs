/*
 * Announces turn-by-turn instructions for a vehicle on a route. It tracks the index of the next
 * route point that has a turn direction; once the vehicle is within INTERSECTION_DISTANCE of it,
 * it shows and speaks the localized message for that direction and moves on to the next one. A
 * spawn of the vehicle restarts progress and repeats the opening message. The owner must call
 * Update each frame and Finalize to drop the spawn subscription.
 */
using RouteCreator;
using TellaDor.Services.Locutions;
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.Services.TrainingManager
{
    public class InstructionsManager
    {
        private readonly Route route;

        private readonly IVehicleService vehicleService;
        private readonly IVehicleTransform vehicleTransform;
        private ILocalizationService localizationService;
        private IGlobalLocutionService locutionService;
        private IGUIService guiService;

        private const float INTERSECTION_DISTANCE = 10f;

        /// <summary>
        /// Index into route of the point to announce next; route.Count means nothing is left.
        /// </summary>
        private int nextIntersectionIndex;    
        private Dictionary<RoutePoint.Direction, string> locutionId;

        public InstructionsManager(Route route, IVehicleService vehicleService, IVehicleTransform vehicleTransform, IGlobalLocutionService locutionService, IGUIService guiService, ILocalizationService localizationService)
        {
            this.route = route;
            this.vehicleService = vehicleService;
            this.vehicleTransform = vehicleTransform;
            this.locutionService = locutionService;
            this.guiService = guiService;
            this.localizationService = localizationService;

            vehicleService.OnCompletedSpawn += SpawnHandler;

            // Maps each direction to a localization id; None and Straight share one id.
            locutionId = new Dictionary<RoutePoint.Direction, string>()
            {
                [RoutePoint.Direction.None] = "locution_1611",
                [RoutePoint.Direction.Right] = "locution_1610",
                [RoutePoint.Direction.Left] = "locution_1609",
                [RoutePoint.Direction.Straight] = "locution_1611"
            };

            Reset();
        }

        private void SpawnHandler()
        {
            Reset();
        }

        private void Reset()
        {
            // Starting at -1 makes the search begin at point 0; the opening Straight message is
            // spoken first.
            nextIntersectionIndex = -1;
            Speak(RoutePoint.Direction.Straight);
            SerchNextIntersection();
        }

        public void Update()
        {
            // Stops once every point is done; an empty route gives index 0 == Count right after
            // Reset.
            if (nextIntersectionIndex >= route.Count)
                return;

            RoutePoint currentIntersection = route[nextIntersectionIndex];

            float distanceToIntersection = Vector3.Distance(vehicleTransform.Position, currentIntersection.position);

            // Announces when the vehicle is closer than 10 units to the point, then moves the
            // index on so each point is spoken once.
            if (distanceToIntersection < INTERSECTION_DISTANCE)
            {
                Speak(currentIntersection.direction);
                SerchNextIntersection();
            }
        }

        private void SerchNextIntersection()
        {
            int i = nextIntersectionIndex + 1;
            for (; i < route.Count; i++)
            {
                if (route[i].direction != RoutePoint.Direction.None)
                {
                    nextIntersectionIndex = i;
                    return;
                }
            }

            // When no later turn exists, the last point becomes the target so its message is still
            // spoken. Example: 5 points all None from -1 gives 4; the next search from 4 gives 5
            // == Count and Update stops.
            nextIntersectionIndex = nextIntersectionIndex + 1 < route.Count ? i - 1 : route.Count;
        }

        private void Speak(RoutePoint.Direction direction)
        {
            PlayAndShowMessage(locutionId[direction]);            
        }

        private void PlayAndShowMessage(string id)
        {
            string msg = localizationService.Get(id);
            // The previous message is hidden before the new one is shown and spoken.
            guiService.HideMessage();
            guiService.ShowMessage(msg);
            locutionService.Speak(msg);        
        }

        public void Finalize()
        {
            vehicleService.OnCompletedSpawn -= SpawnHandler;
        }
    }
}
