/*
 * Builds a motorized user vehicle from a MotorVehicleFactory. Create copies the factory's settings
 * and id into the inherited fields, then calls the parameterless Create. Instantiate attaches
 * physics, optional cargo, fuel tank, perception, model, windshield and camera pivot as children
 * of the physics transform, wires the braking area force and leaves the vehicle inactive before
 * subclasses add gadgets. InitUserVehicleBehaviours and ApplyParsedSettings then use the model3D,
 * dynamics and perceptionController those steps set up to attach behaviours and to configure
 * transmission, stalling, driver aids and embedded systems.
 */
using UnityEngine;
using VehicleFactory;
using VehicleDynamics;
using VehiclePhysics;
using Perception;
using TellaDor.WeatherSystem;
using Zenject;

namespace TellaDor.Vehicles
{
	public class UserVehicleMotor: BaseUserVehicle
    {
        protected MotorVehicleFactory		motorVehicleFactory;

        private WindshieldManager			windshield;
        PlateController						plate;
        BrakeAllWheelsOnParkingMode         brakeAllWheelsOnParkingMode;
        private ColorMaskHandler			colorMask;
        [Inject] private TellaDor.Services.INetworkMessageService networkMessageService;
		
        public override void Create(Transform t, VehicleFactory.VehicleFactory myFactory, BaseUserVehicle frontUserVehicle, VehicleFactory.VehicleFactory frontFactory)
		{
            // Setup must run before Create so the settings, id and factory are in place for it;
            // the cast throws InvalidCastException for any factory that is not a
            // MotorVehicleFactory.
            Setup(t, (MotorVehicleFactory) myFactory);
            Create();
        }

        private void Setup(Transform p, MotorVehicleFactory motorVehicleFactory) {
            this.motorVehicleFactory = motorVehicleFactory;
            parent = p;
            parsedSettings = motorVehicleFactory.ParsedSettings;
            serializedSettings = motorVehicleFactory.SerializedSettings;
            Id = motorVehicleFactory.Id;
            SetVehicleFactory(motorVehicleFactory);
        }

        protected override void Instantiate() {
            // Gadgets get vehiclePhysics.transform as parent, which only exists once
            // InstantiateMotorVehicle has created the physics, so the two calls cannot swap.
            InstantiateMotorVehicle();
            InstantiateGadgets(vehiclePhysics.transform);
        }

        private void InstantiateMotorVehicle() {
            SetRootAndCacheComponents(parent);
            // Physics comes first because every later step parents onto vehiclePhysics.transform.
            InstantiatePhysics(transform);
            InstantiateCargo(vehiclePhysics.transform);
            InstantiateFuelTank(vehiclePhysics.transform);
            InstantiatePerception(vehiclePhysics.transform);
            InstantiateModel(vehiclePhysics.transform);
            InstantiateWindshield(vehiclePhysics.transform);
            InstantiateCameraPivot(vehiclePhysics.transform);
            // Must follow InstantiatePerception, since it passes the perceptionController that
            // step stores.
            InitForceBehaviorOfTheBrakingArea(transform);
            SetActive(false);
        }

        /// <summary>
        /// The braking area force is optional: only when the root carries a BrakingAreaForce is it
        /// given the perception controller and dynamics.
        /// </summary>
        private void InitForceBehaviorOfTheBrakingArea(Transform p)
        {
            var brakingAreaForce = transform.GetComponent<BrakingAreaForce>();
            if(ObjectUtil.IsNotNull(brakingAreaForce)) brakingAreaForce.Init(perceptionController, dynamics);
        }

        protected override void InstantiateCargo(Transform p)
        {
            // With hasCargo false no cargo object is created at all.
            if (serializedSettings.CargoSettings.hasCargo) base.InstantiateCargo(p);
        }

        private void InstantiateFuelTank(Transform p)
        {
            var fuelTank = motorVehicleFactory.InstantiateFuelTank();
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p, fuelTank.transform);
        }

        private void InstantiatePerception(Transform p)
        {
            var perception = motorVehicleFactory.InstantiatePerception();
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p, perception.transform);
            // Kept in perceptionController so the braking area force and SetEmbeddedSystems can
            // reach the sensors later.
            perceptionController = perception;
        }

        private void InstantiateWindshield(Transform p) {
            windshield = motorVehicleFactory.InstantiateWindshield();
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p, windshield.transform);
            // Registering it under IWindshield lets other code look the windshield up by interface
            // instead of by field.
            AddInteriorComponent(typeof(IWindshield), windshield);
        }

        /// <summary>
        /// Virtual so a subclass can hand the base a different parent, as the machinery vehicle
        /// does with an excavator swing axis.
        /// </summary>
        protected virtual void InstantiateCameraPivot(Transform p)
        {
            var cameraPivot = motorVehicleFactory.InstantiateCameraPivot();
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p, cameraPivot.transform);
        }

        /// <summary>
        /// Does nothing here; the forklift and machinery subclasses override it to attach their
        /// forks and containers.
        /// </summary>
        protected virtual void InstantiateGadgets(Transform p) { }

        protected override void InitUserVehicleBehaviours()
        {
            plate = new PlateController(model3D);
            plate.Create();
            colorMask = new ColorMaskHandler(model3D);
            colorMask.Create();
            // Needs the model created during instantiation, so this method only works once
            // Instantiate has run.
            windshield.Init(Model3D);
            ResolvePropulsion();
            ResolveOtherDescriptors();
            brakeAllWheelsOnParkingMode = new BrakeAllWheelsOnParkingMode(dynamics, null);
            AddUserVehicleBehaviour(brakeAllWheelsOnParkingMode);
            ResolveRamp();
            ResolveSnowPlow();
        }

        protected override void ApplyParsedSettings()
        {
            SetSkin();
            SetTransmission();
            // Only a manual gearbox lets the engine stall; automatic or any other gearbox type
            // sets CanStall to false.
            var stalling = parsedSettings.gearboxType == Gearbox.Type.Manual;
            var iEngine = dynamics.GetInteriorComponent<IEngine>();
            iEngine.CanStall = stalling;
            if(serializedSettings.CargoSettings.hasCargo) SetLoad();
            // Every driver aid is switched on for this class; the machinery subclass turns all
            // three off.
            SetAids(hasAbs: true, hasAsr: true, hasEsp: true);
            SetEmbeddedSystems();
        }

        /// <summary>
        /// Casts vehiclePhysics to VPVehicleController. Automatic gets a torque converter clutch,
        /// the AutomaticGear input set to 1 and maxIdleThrottle 0.8; manual gets a disk friction
        /// clutch with autoShift off; any other type only has the gearbox type written.
        /// </summary>
        protected void SetTransmission()
        {
            VPVehicleController vehicleController = (VPVehicleController)vehiclePhysics;
            vehicleController.gearbox.type = parsedSettings.gearboxType;
            if (vehicleController.gearbox.type == Gearbox.Type.Automatic)
            {
                vehicleController.clutch.type = VehiclePhysics.Engine.ClutchType.TorqueConverter;
                vehicleController.data.Set(Channel.Input, InputData.AutomaticGear, 1);
                vehicleController.engine.maxIdleThrottle = 0.8f;
            }
            else if (vehicleController.gearbox.type == Gearbox.Type.Manual)
            {
                vehicleController.clutch.type = VehiclePhysics.Engine.ClutchType.DiskFriction;
                vehicleController.gearbox.autoShift = false;
            }
        }

        private void SetEmbeddedSystems()
        {
            var cruiseControlPlusLimitador = dynamics.GetInteriorComponent<ISpeedControlDevice>();
            cruiseControlPlusLimitador.SetCruiseControlEnabled(parsedSettings.cruiseControl);
            cruiseControlPlusLimitador.SetSpeedLimiterEnabled(parsedSettings.speedLimiter);
            // Both sensor flags come straight from the parsed settings onto the perception
            // controller stored at instantiation.
            perceptionController.IsBlindSpotSensorEnabled = parsedSettings.blindSpotSensor;
            perceptionController.IsParkingSensorEnabled = parsedSettings.parkingSensor;
        }

        private void ResolveRamp() {
            var rampControl = dynamics.GetInteriorComponent<IRampControl>();
            var rampAnimationHandler = model3D.GetComponent<RampDescriptor>();

            // The ramp behaviour is added only when the dynamics expose an IRampControl and the
            // model has a RampDescriptor.
            if (rampControl != null && rampAnimationHandler != null) {
                AddUserVehicleBehaviour(new RampAnimatorHandler(rampControl, rampAnimationHandler));
            }
        }

        // The snow plow's blades follow it on the model; its salt spreader's particles follow the spreader.
        private void ResolveSnowPlow() {
            var snowPlow = dynamics.GetInteriorComponent<ISnowPlow>();
            var snowPlowDescriptor = model3D.GetComponent<SnowPlowDescriptor>();
            // Both parts are required; a vehicle without a snow plow component or descriptor gets
            // no plow behaviour.
            if (snowPlow == null || snowPlowDescriptor == null) return;

            AddUserVehicleBehaviour(new SnowPlowAnimationHandler(snowPlow, snowPlowDescriptor, networkMessageService));
            // Passing true also finds the spreader on inactive children; the spreader is optional.
            var saltSpreaderHandler = model3D.GetComponentInChildren<SaltSpreaderHandler>(true);
            if (saltSpreaderHandler != null) saltSpreaderHandler.Init(snowPlow);
        }

        public override void DisablePhysics()
        {
            base.DisablePhysics();
            // After the base disables physics, the Key input channel is set to -1.
            vehiclePhysics.data.Set(Channel.Input, InputData.Key, -1);
        }

        public override void Dispose()
        {
            // Releases the windshield created in InstantiateWindshield.
            windshield.Dispose();
        }
    }
}
