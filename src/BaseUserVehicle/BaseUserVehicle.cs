/*
 * Assembles a user vehicle from a factory and runs its lifecycle. Create builds the caches,
 * requires a UserVehicleBehaviourManager among the children, runs the subclass's Instantiate and
 * then disables the component. Initialize activates the object, applies the physics integration,
 * wires the behaviours, injects this vehicle into reliant children and applies both kinds of
 * settings. Physics stays off until VehicleReadyHelper calls OnReady, which turns physics and the
 * per-frame ticking back on and fires the caller's callback. PropulsionTypeHelper links the wheel
 * transforms of the graphic model to the physics wheel colliders.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System;
using System.Collections.Generic;
using System.Linq;
using Perception;
using VehicleFactory;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using VehiclePhysics;
using TellaDor.Vehicles;

namespace TellaDor.Vehicles
{
    [DisallowMultipleComponent]
    public abstract class BaseUserVehicle : MonoBehaviour, IUserVehicle
    {
        /// <summary>
        /// Cache keyed by the requested type, holding one entry per type; it is filled by
        /// AddInteriorComponent and lazily by GetComponentInVehicle.
        /// </summary>
        private Dictionary<Type, object> interiorComponents;

        /// <summary>
        /// Legacy behaviours, ticked in Update and FixedUpdate before the behaviour manager.
        /// </summary>
        private List<IUserVehicleBehaviourDeprecated> userVehicleBehaviours;

        /// <summary>
        /// Becomes true only after Instantiate returns inside Create, and GetComponentInVehicle
        /// throws until then.
        /// </summary>
        private bool instantiateCompleted = false;

        public int Id { get; protected set; }
        public Transform Transform { get; private set; }

        public IVehiclePerceptionController PerceptionController => perceptionController;

        public IBreakdownController BreakdownController => breakdownController;

        public IVehicle Dynamics => dynamics;

        public GameObject Model3D => model3D;

        private Action readyCallback;

        private VehicleFactory.VehicleFactory vehicleFactory;
        /// <summary>
        /// InstantiatePhysics, InstantiateModel and InstantiateCargo all dereference this factory,
        /// so it must be set before they run.
        /// </summary>
        protected void SetVehicleFactory(VehicleFactory.VehicleFactory vF) { vehicleFactory = vF; }
        protected Vehicle dynamics;
        protected Transform parent;

        protected VehicleBase vehiclePhysics;
        protected VPPIntegration vehicleIntegration;

        protected GameObject model3D;

        protected ParsedSettings parsedSettings;
        protected SerializedSettings serializedSettings;

        protected IVehiclePerceptionController perceptionController;
        protected IBreakdownController breakdownController;

        protected VehicleReadyHelper vehicleReadyHelper;

        /// <summary>
        /// Reads the helper built in Create, so it is only usable after Create.
        /// </summary>
        public bool IsReady => vehicleReadyHelper.IsReady;

        protected UserVehicleBehaviourManager behaviourManager;

        public bool PhysicsEnabled { get; protected set; } = false;

        public abstract void Create(Transform transform, VehicleFactory.VehicleFactory myFactory, BaseUserVehicle frontUserVehicle = null, VehicleFactory.VehicleFactory frontFactory = null);

        /// <summary>
        /// The caches and the helper are built before Instantiate so that subclass code can already
        /// register components and behaviours during Instantiate.
        /// </summary>
        protected void Create()
        {
            interiorComponents = new Dictionary<Type, object>();
            vehicleReadyHelper = new VehicleReadyHelper();
            userVehicleBehaviours = new List<IUserVehicleBehaviourDeprecated>();
            behaviourManager = GetComponentInChildren<UserVehicleBehaviourManager>();
            if (behaviourManager == null) throw new NullReferenceException($"{nameof(UserVehicleBehaviourManager)} is now mandatory. Please add to the vehicle root");
            behaviourManager.InitMyself();
            Instantiate();
            instantiateCompleted = true;
            // A disabled component gets no Update or FixedUpdate calls from Unity, so ticking
            // stays off until OnReady enables it.
            enabled = false;
        }

        protected abstract void Instantiate();

        /// <summary>
        /// Parents this object under p, then caches the Vehicle on this object and the breakdown
        /// controller found on that Vehicle's object.
        /// </summary>
        protected virtual void SetRootAndCacheComponents(Transform p)
        {
            TransformUtils.AddChild(p, transform);
            dynamics = GetComponent<Vehicle>();
            breakdownController = dynamics.GetComponent<BaseBreakdownController>();
        }

        /// <summary>
        /// The physics body starts kinematic with contact processing off. The Transform property
        /// then points at the physics root, which SetPosition later relies on.
        /// </summary>
        protected virtual void InstantiatePhysics(Transform p)
        {
            vehicleIntegration = vehicleFactory.InstantiatePhysics();
            vehiclePhysics = vehicleIntegration.vehicle;
            TransformUtils.AddChild(p, vehiclePhysics.transform);
            vehiclePhysics.disableContactProcessing = true;
            vehiclePhysics.cachedRigidbody.isKinematic = true;
            Transform = vehiclePhysics.transform;
        }

        protected virtual void InstantiateModel(Transform p)
        {
            model3D = vehicleFactory.InstantiateGraphics();
            // Resetting the local pose puts the model exactly at p's origin and orientation.
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p, model3D.transform);
        }

        protected virtual void InstantiateCargo(Transform p)
        {
            var cargo = vehicleFactory.InstantiateCargo();
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p, cargo.transform);
        }

        /// <summary>
        /// The order matters: legacy behaviours are set up before the manager resolves its
        /// dependencies, and settings are applied only after injection. The physics stays disabled
        /// until the ready helper reports readiness through OnReady.
        /// </summary>
        public void Initialize(Action readyCallback)
        {
            this.readyCallback = readyCallback;
            SetActive(true);
            vehicleIntegration.Apply();
            dynamics.SetVehiclePhysics(vehiclePhysics);
            InitUserVehicleBehaviours();
            behaviourManager.InitWithDependencies();
            InjectDependencies();
            ApplySerializedSettings();
            ApplyParsedSettings();
            vehiclePhysics.enabled = false;
            vehicleReadyHelper.Initialize(serializedSettings, dynamics, OnReady);
        }

        private void OnReady()
        {
            vehiclePhysics.enabled = true;
            enabled = true;
            // The callback may be null, and then nothing is invoked.
            readyCallback?.Invoke();
        }

        private void InjectDependencies()
        {
            // Calls SetUserVehicle, passing this vehicle, on every child that implements
            // IUserVehicleReliant.
            var injector = new DependencySolver(gameObject, DependencySolver.WhereToInject.Childrens);
            injector.AddDependency(typeof(IUserVehicleReliant), "SetUserVehicle", this);
            injector.Inject();
        }

        protected virtual void ApplySerializedSettings()
        {
            // Every receiver under this root gets the same serializedSettings instance.
            foreach (var settingsReceiver in ComponentUtils.GetInterfacesInChildren <ISerializedSettingsReceiver>(transform))
            {
                settingsReceiver.ApplySettings(serializedSettings);
            }
        }

        /// <summary>
        /// Hook that does nothing here, for subclasses that need it.
        /// </summary>
        protected virtual void ApplyParsedSettings() { }

        protected virtual void InitUserVehicleBehaviours() { }

        protected void ResolvePropulsion()
        {
            // Needs both model3D and vehicleIntegration, so it can only run after the physics and
            // the model are instantiated.
            PropulsionTypeHelper.Solve(serializedSettings.propulsionType, model3D, vehicleIntegration);
        }

        protected void ResolveOtherDescriptors()
        {
            // Uses GetComponents on the model root, so descriptors on the model's children are not
            // applied.
            foreach (var baseDescriptor in model3D.GetComponents<OptionalGameObjectsDescriptor>())
            {
                baseDescriptor.Apply();
            }
        }

        protected void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        protected void SetLoad()
        {
            var load = parsedSettings.loadPercentage;
            var loadPositionOnXAxis = parsedSettings.lateralLoadPosition;
            var loadPositionOnYAxis = parsedSettings.verticalLoadPosition;
            var loadPositionOnZAxis = parsedSettings.longitudinalLoadPosition;
            var viscosity = parsedSettings.viscosity;

            var cargo = dynamics.GetInteriorComponent<ICargo>();
            // The viscosity is set before the load and its position are passed in.
            cargo.SetViscosity(viscosity);
            cargo.SetLoad(load, loadPositionOnXAxis, loadPositionOnYAxis, loadPositionOnZAxis);
        }

        protected void SetSkin()
        {
            var vehicleMeshDescriptor = model3D.GetComponent<VehicleMeshDescriptor>();
            vehicleMeshDescriptor.SetSkinById(parsedSettings.skin);
        }

        /// <summary>
        /// Each flag says whether the vehicle has that aid. For a present aid, both "enabled" and
        /// "active" follow the parsed setting: with hasAbs true and parsedSettings.abs false, ABS
        /// is switched off in both. With hasAbs false, the ABS state is left untouched.
        /// </summary>
        protected void SetAids(bool hasAbs, bool hasAsr, bool hasEsp)
        {
            var helpers = dynamics.GetInteriorComponent<IAids>();
            if (hasAbs)
            {
                var shouldEnableAbs = parsedSettings.abs;
                helpers.SetAbsEnabled(shouldEnableAbs);
                helpers.SetAbsActive(shouldEnableAbs);
            }
            if (hasAsr)
            {
                var shouldEnableAsr = parsedSettings.asr;
                helpers.SetAsrEnabled(shouldEnableAsr);
                helpers.SetAsrActive(shouldEnableAsr);
            }
            if (hasEsp)
            {
                var shouldEnableEsp = parsedSettings.esp;
                helpers.SetEspEnabled(shouldEnableEsp);
                helpers.SetEspActive(shouldEnableEsp);
            }
        }

        /// <summary>
        /// Assigning parent keeps the world pose, so the old local values are restored afterwards.
        /// The child therefore keeps its offset relative to the physics root: a localPosition of
        /// (0,1,0) stays (0,1,0) under the new parent.
        /// </summary>
        public virtual void AddChild(Transform t)
        {
            var localPosition = t.localPosition;
            var localRotation = t.localRotation;
            t.parent = vehiclePhysics.transform;
            t.localPosition = localPosition;
            t.localRotation = localRotation;
        }

        public bool IsChild(Transform t)
        {
            // Without the includeInactive argument, transforms in inactive children are skipped.
            // This object's own transform counts as a match.
            return GetComponentsInChildren<Transform>().Any(child => child == t);
        }

        protected void AddInteriorComponent(Type type, object o)
        {
            // Dictionary.Add still throws on a duplicate key even where these asserts do not run.
            Assert.IsNotNull(o);
            Assert.IsFalse(interiorComponents.ContainsKey(type));
            Assert.IsTrue(type.IsInstanceOfType(o), "Object:" + o.GetType() + " is not a " + type);
            interiorComponents.Add(type, o);
        }

        [Obsolete("This method is deprectad. Plase Use userVehicleManager instead")]
        protected void AddUserVehicleBehaviour(IUserVehicleBehaviourDeprecated behaviour)
        {
            Assert.IsNotNull(behaviour);
            Assert.IsFalse(userVehicleBehaviours.Contains(behaviour));
            userVehicleBehaviours.Add(behaviour);
        }

        /// <summary>
        /// The first call for a type searches the children, inactive ones included, and caches a
        /// non-null hit, so later calls return the cached object. A miss is not cached, so the
        /// search repeats on the next call. The method throws before Create has finished
        /// Instantiate.
        /// </summary>
        public T GetComponentInVehicle<T>()
        {
            if (instantiateCompleted)
            {
                if (interiorComponents.TryGetValue(typeof(T), out var cachedComponent))
                {
                    return (T)cachedComponent;
                }

                var component = GetComponentInChildren<T>(true);
                if (component != null) AddInteriorComponent(typeof(T), component);
                return component;
            }
            throw new UserVehicleSpawnException();
        }

        /// <summary>
        /// Unlike GetComponentInVehicle, this is gated on readiness and is never cached.
        /// </summary>
        public T[] GetComponentsInVehicle<T>()
        {
            if (IsReady)
                return GetComponentsInChildren<T>(true);
            throw new UserVehicleSpawnException();
        }

        /// <summary>
        /// This reverses the kinematic and contact settings made in InstantiatePhysics, then
        /// refreshes the dynamics' internal dependencies.
        /// </summary>
        public virtual void EnablePhysics()
        {
            vehiclePhysics.cachedRigidbody.isKinematic = false;
            SetActive(true);
            vehiclePhysics.disableContactProcessing = false;
            dynamics.RefreshInternalDependencies();
            PhysicsEnabled = true;
        }

        /// <summary>
        /// The first Reposition applies the rotation so that Transform.forward is current. The
        /// second shifts the vehicle back by the front's local z so that the front lands on
        /// position. Example: with a front z of 2.5 and forward along +Z, a target at the origin
        /// ends with the vehicle root at (0,0,-2.5).
        /// </summary>
        public virtual void SetPosition(Vector3 position, Quaternion rotation)
        {
            dynamics.Reposition(position, rotation);
            var vehicleLocalFrontZPosition = dynamics.VehicleSizeQuery.LocalFrontPosition.z;
            var correctedPosition = position - vehicleLocalFrontZPosition * Transform.forward;
            dynamics.Reposition(correctedPosition, rotation);
        }

        /// <summary>
        /// This mirrors EnablePhysics: the body goes kinematic, the object is deactivated and
        /// contacts are turned off.
        /// </summary>
        public virtual void DisablePhysics()
        {
            vehiclePhysics.cachedRigidbody.isKinematic = true;
            PhysicsEnabled = false;
            SetActive(false);
            vehiclePhysics.disableContactProcessing = true;
        }

        public virtual void Dispose() { }

        private void Update()
        {
            // The legacy behaviours run before the manager on every frame, and the same order
            // holds in FixedUpdate.
            for (int i = 0; i < userVehicleBehaviours.Count; i++)
            {
                userVehicleBehaviours[i].Update();
            }
            behaviourManager.OnUpdate();
        }

        private void FixedUpdate()
        {
            for (int i = 0; i < userVehicleBehaviours.Count; i++)
            {
                userVehicleBehaviours[i].OnFixedUpdate();
            }
            behaviourManager.OnFixedUpdate();
        }
    }

    public static class PropulsionTypeHelper
    {
        public static void Solve(PropulsionType propulsionType, GameObject model3D, VPPIntegration vehicleIntegration)
        {
            // Only Wheels propulsion is handled; any other type leaves the physics wheels
            // unlinked.
            if (propulsionType == PropulsionType.Wheels)
            {
                var wheelsDescriptor = model3D.GetComponent<WheelsDescriptor>();
                ResolveAxles(wheelsDescriptor.axles, vehicleIntegration.axlesIntegrationList);
            }
        }

        private static void ResolveAxles(IEnumerable<WheelsDescriptor.Axle> graphicAxles, IEnumerable<VPPIntegration.AxlePhysicIntegration> axlesIntegration)
        {
            // Each graphic axle is compared with every physics axle by index, and every match gets
            // filled, so a duplicated index fills more than one axle.
            foreach (var graphicAxle in graphicAxles)
            {
                foreach (var physicAxle in axlesIntegration)
                {
                    if (graphicAxle.index == physicAxle.axleIndex)
                    {
                        FillPhysicAxle(graphicAxle, physicAxle);
                    }
                }
            }
        }

        private static void FillPhysicAxle(WheelsDescriptor.Axle graphicAxle, VPPIntegration.AxlePhysicIntegration physicAxle)
        {
            // A single-wheel axle takes the graphic unique wheel; otherwise the left and right
            // wheels are filled separately.
            if (physicAxle.HasUniqueWheel)
            {
                FillPhysicWheel(graphicAxle.uniqueWheel, physicAxle.UniqueWheelCollider);
            }
            else
            {
                FillPhysicWheel(graphicAxle.leftWheel, physicAxle.LeftWheelCollider);
                FillPhysicWheel(graphicAxle.rightWheel, physicAxle.RightWheelCollider);
            }
        }

        /// <summary>
        /// Copies the wheel, suspension and caliper transforms from the graphic model onto the
        /// physics collider.
        /// </summary>
        private static void FillPhysicWheel(WheelsDescriptor.WheelDescriptor graphicWheel, VPWheelCollider physicWheel)
        {
            physicWheel.wheelTransform = graphicWheel.wheel;
            physicWheel.suspensionTransform = graphicWheel.suspension;
            physicWheel.caliperTransform = graphicWheel.caliper;
        }
    }
}
