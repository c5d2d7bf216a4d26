/*
 * Owns the current route and the Root node tree built for it. Initialize must run first, since it
 * hands the route and editor to the dependency solver. Each build method removes any existing
 * root, creates a new Root through the solver and subscribes to its completion. The rebuild
 * methods create a root only when the route has points, while CreateRoute always starts a fresh
 * expansion. On completion the new route replaces the stored one and is pushed to the solver
 * before the event fires.
 */
using System;
using UnityEngine;

namespace RouteCreator
{
    public class RouteCreatorManager : MonoBehaviour
    {
        [SerializeField]
        private DependencySolver dependencySolver;
        private Route            route;
        private Root             root;

        public event Action<Route> onRouteCompleted = null;
        public Route Route => route;

        public void Initialize(Route route, IRouteEditor routeEditor)
        {
            this.route = route;
            dependencySolver.Initialize(routeEditor);
            dependencySolver.SetRoute(route);
        }

        public void RebuildWithRouteVisor()
        {
            RemoveRoot();
            if (route.HasPoints)
            {
                root = dependencySolver.Create<Root>(null);
                root.onRouteCompleted += RouteCompletedHandler;
                RebuildStream rebuildStream = RebuildStream.CreateOriginStream();
                root.RebuildWithRouteVisor(rebuildStream);
            }
        }

        public void RebuildWithEditableLanes()
        {
            RemoveRoot();            
            if (route.HasPoints)
            {
                root = dependencySolver.Create<Root>(null);
                root.onRouteCompleted += RouteCompletedHandler;
                RebuildStream rebuildStream = RebuildStream.CreateOriginStream();
                root.RebuildWithEditableLanes(rebuildStream);
            }
        }
        
        public void CreateRoute()
        {
            RemoveRoot();
            root = dependencySolver.Create<Root>(null);
            root.onRouteCompleted += RouteCompletedHandler;
            root.Expand(new ExpandStream(Node.MEANINGLESS_ID, Node.MEANINGLESS_ID));
        }

        public void Dispose() {
            RemoveRoot();
        }

        public void RemoveRoot()
        {
            // root keeps its reference after Collapse, so a repeated call unsubscribes and
            // collapses it again.
            if (root != null)
            {
                root.onRouteCompleted -= RouteCompletedHandler;
                root.Collapse();
            }
        }

        private void RouteCompletedHandler(Route newRoute)
        {
            // The route is replaced only when the event has a subscriber; otherwise the new route
            // is dropped.
            if (onRouteCompleted != null) {
                route = newRoute;
                dependencySolver.SetRoute(route);
                onRouteCompleted(newRoute);
            }
        }
    }
}
