/*
 * Connects the training manager editor's stored routes, one user-vehicle route plus a list of
 * traffic routes, to RouteCreator managers that show and edit them. InitializeInScene has to run
 * first: it takes the Routes object from the global service's exercise, builds the user-vehicle
 * manager and one manager per stored traffic route, each with a RouteEditor whose delegates call
 * back into that manager. When a manager raises onRouteCompleted, the handlers write the finished
 * route back into the shared Routes, and deleting a traffic route removes it there and disposes
 * its manager. FinalizeInScene unhooks and disposes the user-vehicle manager.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.SimulatorModes;
using RouteCreator;
using UnityEngine;
using UnityEngine.Assertions;
using Zenject;

namespace TellaDor.Services.TrainingManager
{
    using Factory = RouteCreatorManager.Factory;

    /// <summary>
    /// Adapts one route to IRouteEditor through delegates: every property goes through getRoute on
    /// each access, so it reads and writes whatever route the manager holds at that moment, and
    /// getRoute must be set before any property is used.
    /// </summary>
    public class RouteEditor : IRouteEditor
    {
        public System.Action edit;
        public System.Action delete;
        public System.Func< Route > getRoute;

        Route Route { get { return getRoute(); } }

        public string Name 
        {
            get { return Route.info.name; }
            set {  Route.info.name = value; }
        }
        public int[] VehicleType
        {
            get { return Route.info.vehicleType; }
            set { Route.info.vehicleType = value; }
        }
        public int LoopType
        {
            get { return Route.info.loopType; }
            set { Route.info.loopType = value; }
        }
        public float Speed
        {
            get { return Route.info.speed; }
            set { Route.info.speed = value; }
        }
        public int Amount
        {
            get { return Route.info.amount; }
            set { Route.info.amount = value; }
        }
        public float Frecuency
        {
            get { return Route.info.frecuency; }
            set { Route.info.frecuency = value; }
        }
        public void Edit()
        {
            edit();
        }
        public void Delete()
        {
            delete();
        }
    }

    [System.Serializable]
    public class Routes
    {
        public Route        userVehicle;
        public List<Route>  traffic;

        public Routes()
        {
            userVehicle = new Route();
            traffic = new List<Route>();
        }

        public bool HasTrafficRoutes { get { return traffic.Count > 0; } }

        public void SetUserVehicle(Route newUserVehicleRoute)
        {
            userVehicle = newUserVehicleRoute;
        }

        public void AddTraffic(Route newTrafficRoute)
        {
            // Routes count as the same when their GetHashCode values match; a match is replaced in
            // place, keeping list order, and anything else is appended.
            int index = traffic.FindIndex(route => route.GetHashCode() == newTrafficRoute.GetHashCode() );
            if (index != -1)
            {
                traffic[index] = newTrafficRoute;
            }
            else
            {
                traffic.Add(newTrafficRoute);
            }
        }

        public void RemoveTraffic(Route routeToRemove)
        {
            // Same hash matching as AddTraffic; only the first match is removed, and nothing
            // happens when none matches.
            int index = traffic.FindIndex(route => route.GetHashCode() == routeToRemove.GetHashCode());
            if (index != -1)
            {
                traffic.RemoveAt(index);
            }
        }

        public IList<Route> GetTrafficRoutes()
        {
            // Returns the list field itself, so changes made by callers alter these Routes.
            return traffic;
        }

        public void Clear()
        {
            userVehicle.Clear();
            // Inside the loop, traffic names the current Route rather than the list field; each
            // route is cleared before the list itself is emptied.
            foreach (var traffic in traffic)
            {
                traffic.Clear();
            }
            traffic.Clear();
        }

    }

    public class RouteCreatorManager : MonoBehaviour
    {
        public class Factory : Zenject.Factory<RouteCreator.RouteCreatorManager>
        {
        }

        /// <summary>
        /// The two Zenject ids pick separate bindings for the user-vehicle and traffic managers.
        /// </summary>
        [Inject(Id = "userVehicle")] Factory userVehicleRouteFactory = null;
        [Inject(Id = "traffic")] Factory trafficRouteFactory = null;

        [Inject] ITrainingManagerEditorGlobalService trainingManagerGlobalService;

        Routes routes = null;
        RouteCreator.RouteCreatorManager userVehicle;

        /// <summary>
        /// Subscriptions go straight to the user-vehicle manager, so they throw
        /// NullReferenceException until InitializeInScene has created it.
        /// </summary>
        public event System.Action<Route> onUserVehicleRouteCompleted
        {
            add { this.userVehicle.onRouteCompleted += value; }
            remove { this.userVehicle.onRouteCompleted -= value; }
        }

        public void InitializeInScene()
        {
            // A shared reference: the completion and delete handlers below change the exercise's
            // own route data.
            routes = trainingManagerGlobalService.Exercise.TrainingManagerExercise.Routes;

            this.InitUserVehicleRoute();

            foreach (var trafficRoute in routes.GetTrafficRoutes())
            {
                var trafficRouteManager = this.CreateTrafficRouteManager(trafficRoute);
                trafficRouteManager.RebuildWithRouteVisor();
            }
        }

        private void InitUserVehicleRoute()
        {
            this.userVehicle = this.userVehicleRouteFactory.Create();
            var userVehicleRoute = routes.userVehicle;
            var editor = new RouteEditor()
            {
                getRoute = () => { return this.userVehicle.Route; },
                edit = () => { this.userVehicle.RebuildWithEditableLanes(); },
                delete = () => 
                {
                    this.userVehicle.RemoveRoot();
                    // The shared data gets an empty Route rather than null, so Routes.Clear and
                    // later reads still find an object.
                    routes.userVehicle = new Route();
                }
            };
            this.userVehicle.Initialize(userVehicleRoute, editor);
            this.userVehicle.RebuildWithRouteVisor();
            this.userVehicle.onRouteCompleted += this.UserRouteCompletedHandler;
        }

        private RouteCreator.RouteCreatorManager CreateTrafficRouteManager(Route trafficRoute)
        {
            var traffic = this.trafficRouteFactory.Create();
            var editor = new RouteEditor()
            {
                getRoute = () => { return traffic.Route; },
                edit = () => { traffic.RebuildWithEditableLanes(); },
                delete = () => this.RemoveTrafficeRoute(traffic)
            };
            traffic.Initialize(trafficRoute, editor);
            traffic.onRouteCompleted += this.TrafficRouteCompletedHandler;
            return traffic;
        }

        public void CreateUserVehicleRoute()
        {
            this.userVehicle.CreateRoute();
            this.userVehicle.onRouteCompleted += this.UserRouteCompletedHandler;
        }

        public void CreateTrafficRoute(IEnumerable<VehicleFactory.TrafficVehicleInfo.Id> trafficVehicles)
        {
            var trafficRoute = new Route();
            // Each vehicle id becomes its int value, for example ids 2 and 5 give vehicleType {2,
            // 5}.
            trafficRoute.info.vehicleType = trafficVehicles.Cast<int>().ToArray();
            // Unity assertions run only where assertions are enabled, so elsewhere an empty list
            // passes through.
            Assert.IsFalse(trafficRoute.info.vehicleType.Length == 0, "Traffic Vehicles Lenght = 0 for route");

            var traffic = this.CreateTrafficRouteManager(trafficRoute);
            // The new route reaches Routes only when this manager raises onRouteCompleted.
            traffic.CreateRoute();
        }

        private void UserRouteCompletedHandler(Route newRoute)
        {
            routes.SetUserVehicle(newRoute);
        }

        private void TrafficRouteCompletedHandler(Route newRoute)
        {
            routes.AddTraffic(newRoute);
        }

        private void RemoveTrafficeRoute(RouteCreator.RouteCreatorManager routeManager)
        {
            routes.RemoveTraffic(routeManager.Route);
            routeManager.Dispose();
        }

        public void FinalizeInScene()
        {
            this.userVehicle.onRouteCompleted -= this.UserRouteCompletedHandler;
            this.userVehicle.Dispose();
        }
    }
}
