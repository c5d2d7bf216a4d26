/*
 * Base for every simulated vehicle: it holds a type-keyed map of interior components and the fixed
 * sequence that fills it. SetVehiclePhysics stores the physics base and runs Init, which first
 * creates the map and then calls three overridable stages in order: no dependencies, physics-base
 * dependencies, vehicle dependencies. Components reach the physics base or this vehicle through
 * the two Inject helpers, and other code looks them up by interface with GetInteriorComponent.
 * Coupled vehicles are linked both ways through SetVehicleBehind.
 */
using System;
using System.Collections.Generic;
using TellaDor;
using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics;

namespace VehicleDynamics
{
    [DisallowMultipleComponent]
    public abstract class Vehicle : MonoBehaviour, IVehicle, IVehiclePhysicsReliant
    {
        protected CargoManager cargoManager;

        protected VehicleSize vehicleSize;
        protected VehicleDragForce dragForce;
        protected VehicleTransform vehicleTransform;
        protected VehicleInput vehicleInput;
        protected VehicleRigidbody vehicleRigidbody;
        protected Wheels wheels;

        protected Vehicle vehicleBehind;
        protected Vehicle vehicleAhead;

        protected VehicleBase vehicleBase;

        /// <summary>
        /// Each key is an interface type mapped to exactly one implementing object; it is null
        /// until Init runs.
        /// </summary>
        Dictionary<Type, object> interiorComponents;

        List<IInternalObjectReliant> componentsWithInternalDependencies;

        public abstract float TheoricalBrakingDistanceInMeters();

        public abstract float MaxSpeedInKilometersPerHour();

        /// <summary>
        /// The map is created at the very start of Init, so this already returns true during the
        /// init stages, and lookups then return whatever earlier stages registered.
        /// </summary>
        public bool IsReady()
        {
            return vehicleBase != null && interiorComponents != null;
        }

        /// <summary>
        /// Each call replaces the map and list with new ones and runs every init stage again.
        /// </summary>
        public void SetVehiclePhysics(VehicleBase v)
        {
            vehicleBase = v;
            Init();
        }

        void Init()
        {
            interiorComponents = new Dictionary<Type, object>();
            componentsWithInternalDependencies = new List<IInternalObjectReliant>();
            InitComponentsWithoutDependencies();
            InitVehiclePhysicsDependencyComponents();
            InitVehicleDependencyComponents();
        }

        protected virtual void InitComponentsWithoutDependencies()
        {
        }

        protected virtual void InitVehiclePhysicsDependencyComponents()
        {
            // Assumes the physics base carries a VPPIntegration component; its layer mask is
            // handed to the size query.
            VPPIntegration integration = vehicleBase.GetComponent<VPPIntegration>();

            vehicleSize = new VehicleSize(vehicleBase, integration.layerChanger.LayerMask);
            AddInteriorComponent(typeof(IVehicleSizeQuery), vehicleSize);

            vehicleTransform = new VehicleTransform();
            InjectVehiclePhysics(vehicleTransform);
            AddInteriorComponent(typeof(IVehicleTransform), vehicleTransform);

            vehicleInput = new VehicleInput();
            InjectVehiclePhysics(vehicleInput);
            AddInteriorComponent(typeof(IVehicleInput), vehicleInput);

            vehicleRigidbody = new VehicleRigidbody();
            InjectVehiclePhysics(vehicleRigidbody);
            AddInteriorComponent(typeof(IVehicleRigidbody), vehicleRigidbody);

            wheels = new Wheels();
            AddInteriorComponent(typeof(IWheels), wheels);
            InjectVehiclePhysics(wheels);

            // Unlike most lookups here, this searches active children only; a missing cargo
            // manager leaves ICargo unregistered and is injected optionally.
            cargoManager = GetComponentInChildren<CargoManager>();
            AddInteriorComponent(typeof(ICargo), cargoManager);
            InjectVehiclePhysics(cargoManager, optional: true);

            VehicleBrakes parkingBrake = new VehicleBrakes();
            AddInteriorComponent(typeof(IVehicleBrakes), parkingBrake);
            InjectVehiclePhysics(parkingBrake);
        }

        protected virtual void InitVehicleDependencyComponents()
        {
            dragForce = GetComponentInChildren<VehicleDragForce>();
            AddInteriorComponent(typeof(IDragForce), dragForce);
            InjectVehicle(dragForce, optional: true);
        }

        /// <summary>
        /// Null objects are ignored so callers can pass lookup results directly. Registering the
        /// same interface twice throws ArgumentException from Dictionary.Add.
        /// </summary>
        protected void AddInteriorComponent(Type type, object o)
        {
            if (o == null)
                return;
            Assert.IsTrue(type.IsInterface);
            Assert.IsTrue(type.IsInstanceOfType(o), "Object:" + o.GetType() + " is not a " + type);
            interiorComponents.Add(type, o);
        }

        /// <summary>
        /// Asserts a non-null component that is not yet in the list, so each one is refreshed at
        /// most once.
        /// </summary>
        protected void AddToInternalDependencies(IInternalObjectReliant o)
        {
            Assert.IsNotNull(o);
            Assert.IsFalse(componentsWithInternalDependencies.Contains(o));
            componentsWithInternalDependencies.Add(o);
        }

        public virtual void SetVehicleBehind(Vehicle v)
        {
            vehicleBehind = v;
            // The link is written on both sides, so the vehicle behind also gets this one as its
            // vehicle ahead.
            vehicleBehind.vehicleAhead = this;
        }

        /// <summary>
        /// Throws on null only when optional is false; an optional null component is skipped
        /// silently.
        /// </summary>
        protected void InjectVehiclePhysics(IVehiclePhysicsReliant component, bool optional = false)
        {
            if (!optional && component == null)
                throw new NullReferenceException("Injecting Vehicle Physics at a null component");

            if (component != null)
                component.SetVehiclePhysics(vehicleBase);
        }

        protected void InjectVehicle(IVehicleReliant component, bool optional = false)
        {
            if (!optional && component == null)
                throw new NullReferenceException("Injecting Vehicle at a null component");

            if (component != null)
                component.SetVehicle(this);
        }

        public VehicleBase VehicleBase { get { return vehicleBase; } }

        public virtual void Reposition(Vector3 position, Quaternion rot)
        {
            // The cargo is moved to the same position and rotation as the physics base, so the two
            // stay together.
            vehicleBase.Reposition(position, rot);
            if (cargoManager != null)
                cargoManager.Reposition(position, rot);
        }

        public void RefreshInternalDependencies()
        {
            // Calls every component added through AddToInternalDependencies, in the order it was
            // added.
            foreach (IInternalObjectReliant i in componentsWithInternalDependencies)
            {
                i.GetInternalObject(); // discarding return value
            }
        }

        #region IVehicle interface
        public IVehicleSizeQuery VehicleSizeQuery { get { return vehicleSize; } }
        public IVehicleTransform VehicleTransform { get { return vehicleTransform; } }

        public IVehicleRigidbody VehicleRigidbody { get { return vehicleRigidbody; } }
        public IWheels Wheels { get { return wheels; } }

        public T GetInteriorComponent<T>()
        {
            // Returns default before Init, and also for interfaces that were never registered, so
            // callers must handle null.
            if (!IsReady())
                return default(T);

            if (interiorComponents.TryGetValue(typeof(T), out object c))
            {
                return (T)c;
            }
            else
                return default(T);
        }

        public bool HasInteriorComponent<T>()
        {
            return interiorComponents.ContainsKey(typeof(T));
        }

        public bool TryGetInteriorComponent<T>(out T component)
        {
            component = GetInteriorComponent<T>();
            // False both when the vehicle is not ready and when the interface is not registered.
            return component != null;
        }
        #endregion
    }
}
