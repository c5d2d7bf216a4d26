/*
 * Acts as the node factory for the route tree. After Zenject injection, Initialize maps each
 * Node-typed prefab field to its type, makes the canvas and reads the scenery lanes. Create then
 * instantiates a prefab through the container and hands it the shared route, editor, lanes and
 * this solver. Inject must run before Initialize, Initialize before any Create, and SetRoute
 * before creating nodes that need the route.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace RouteCreator
{
	public class DependencySolver : MonoBehaviour, IDependencySolver
	{
        private DiContainer container;
        
        public Root root;
        public AllLanes allLanes;
        public LaneFromNode laneFromNode;
        public RouteVisor routeVisor;
        public Lane lane;
        public LaneWithOnlyStartNode laneWithOnlyStartNode;
        public LastPoint lastPoint;
        public ConfirmPopup confirmPopup;
        public Leaf leaf;
        public AlignLeaf alignedLeaf;
        public Connectors connectors;
        public PointLeaf pointLeaf;
        public EditRoutePopup editRoutePopup;
        
        private Dictionary<Type, Node> dictionary;
        private IAWSCameraService cameraService;
        public Canvas canvasPrefab;
        private Canvas canvas;
        private IGlobalSceneryService globalSceneryService;
        private TSLaneInfo[] lanes;
        private Route route;
        private IRouteEditor routeEditor;
        
        [Inject]
        private void Inject(DiContainer c, IAWSCameraService cameraService, IGlobalSceneryService gss)
        {
            container = c;
            this.cameraService = cameraService;
            globalSceneryService = gss;
        }

        public void Initialize(IRouteEditor routeEditor)
        {
            dictionary = new Dictionary<Type, Node>();
            GetPrefabs();
            canvas = Instantiate(canvasPrefab);
            // GetComponentInChildren checks the main camera's own object before its children.
            canvas.worldCamera = cameraService.MainCamera.GetComponentInChildren<Camera>();
            lanes = globalSceneryService.SceneryData.trafficSpawner.manager.lanes;
            this.routeEditor = routeEditor;
        }

        public void SetRoute(Route r)
        {
            route = r;
        }

        public T Create<T>(Node parent) where T : Node
        {
            // T must be exactly a registered field type; any other type throws
            // KeyNotFoundException.
            var p = dictionary[typeof(T)];
            var par = parent != null ? parent.transform : null;
            // Instantiating through the container lets Zenject inject into the new prefab's
            // components.
            var obj = container.InstantiatePrefab(p);
            // Setting transform.parent keeps the object's world position, and a null parent leaves
            // it at the scene root.
            obj.transform.parent = par;
            var n = obj.GetComponent<T>();
            n.Create(parent, route, routeEditor, lanes, this);
            return n;
        }

        public Canvas GetCanvas()
        {
            return canvas;
        }

		private void GetPrefabs()
		{
            var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy;
            var type = typeof(Node);
            var fields = GetType().GetFields(flags).Where(field => type.IsAssignableFrom(field.FieldType));

            foreach (var field in fields)
            {
	            var value = (Node)field.GetValue(this);

	            if (value == null)
	            {
		            var message = $"Field {field.Name} is null in Node Factory";
		            throw new NullReferenceException(message);
	            }

	            // Entries are keyed by the field's declared type, so two fields of the same type
	            // make Add throw ArgumentException.
	            dictionary.Add(field.FieldType, value);
            }
        }
	}
}
