/*
 * Sets up a motorised vehicle on top of the generic Vehicle pipeline and drives part of its
 * per-frame logic. Vehicle.Init calls the three Init overrides in a fixed order, and each one
 * calls its base first: fifth wheel and fork are registered, then components that need the physics
 * base, then components that need this vehicle. Later stages can therefore use fields filled by
 * earlier ones, such as cargoManager. Once ready, Update ticks the gear preselector and the engine
 * each frame and switches the physics sleep criteria between relaxed and strict based on values in
 * the physics data.
 */
using TellaDor.ModuleSystem;
using UnityEngine;
using UnityEngine.Assertions;

namespace VehicleDynamics
{
    /// <summary>
    /// Most controllers below are optional: when a lookup or factory yields null,
    /// AddInteriorComponent skips it and the interface is simply absent from the component map.
    /// </summary>
    public class MotorVehicle : Vehicle
    {
        [SerializeField]
        protected DoorCollection doors;

        [SerializeField]
        GearboxController gearboxController;

        [SerializeField]
        SuspensionModifier suspensionModifier;

        [SerializeField]
        FifthWheel fifthWheel;

        [SerializeField]
        GearPreselector gearPreselector;

        /// <summary>
        /// These fields are filled only during Init, not through the inspector, and any of them can
        /// stay null for a vehicle that lacks that part.
        /// </summary>
        Sensor.SensorController sensorController;
        AidsController aids;
        FuelTank fuelTank;
        SpeedControlDevice speedControl;
        RabbitTurtleController rabbitTurtleControl;
        IgnitionController ignitionController;
        SnowPlow snowPlowController;
        WheelLoader wheelLoaderController;
        Dumper dumperController;
        Excavator excavatorController;
        BackhoeLoader backhoeLoaderController;
        Engine engine;
        InclinometerController inclinometerController;
        TransferController transferController;
        IStabilizers stabilizersController;
        RetarderController retarderController;
        VehiclePhysics.VPVehicleController vehicleController;

        /// <summary>
        /// Stays 0 until InitVehiclePhysicsDependencyComponents computes it once from the physics
        /// controller.
        /// </summary>
        float maxSpeedInKmPerHour = 0;
        float theoricalBrakingDistanceInMeters = 0;

        /// <summary>
        /// The distance is recomputed on every call, so it follows the current physics state; the
        /// field only caches the last result.
        /// </summary>
        public override float TheoricalBrakingDistanceInMeters()
        {
            theoricalBrakingDistanceInMeters = Utils.TheoricalBrakingDistanceInMeters(vehicleController);

            return theoricalBrakingDistanceInMeters;
        }

        public override float MaxSpeedInKilometersPerHour()
        {
            return maxSpeedInKmPerHour;
        }

        protected override void InitComponentsWithoutDependencies()
        {
            base.InitComponentsWithoutDependencies();

            AddInteriorComponent(typeof(IFifthWheel), fifthWheel);

            // Passing true includes inactive children, so a fork on a disabled child object is
            // still found.
            var fork = GetComponentInChildren<Fork>(true);
            AddInteriorComponent(typeof(IFork), fork);
        }

        protected override void InitVehiclePhysicsDependencyComponents()
        {
            base.InitVehiclePhysicsDependencyComponents();

            // The cast throws InvalidCastException if the physics base is not a
            // VPVehicleController, which stops the rest of the setup.
            vehicleController = (VehiclePhysics.VPVehicleController)vehicleBase;

            maxSpeedInKmPerHour = Utils.MaxSpeedInKmPerHour(vehicleController);

            // The gearbox is a required serialized reference, so non-optional injection throws if
            // it is unassigned; it is also listed for RefreshInternalDependencies, as the engine
            // is.
            InjectVehiclePhysics(gearboxController);
            AddInteriorComponent(typeof(IGearbox), gearboxController);
            AddToInternalDependencies(gearboxController);

            InjectVehiclePhysics(gearPreselector);
            AddInteriorComponent(typeof(IGearPreselector), gearPreselector);

            engine = new Engine();
            AddInteriorComponent(typeof(IEngine), engine);
            AddToInternalDependencies(engine);
            InjectVehiclePhysics(engine);


            // A Chains component on this same GameObject selects the pickup aids variant. In that
            // case the aids field stays null, and the component is reachable only through IAids.
            if (GetComponent<Chains>())
            {
                PickupAidsController pickupAidsController = new PickupAidsController();
                AddInteriorComponent(typeof(IAids), pickupAidsController);
                InjectVehiclePhysics(pickupAidsController);
            }
            else
            {
                aids = new AidsController();
                AddInteriorComponent(typeof(IAids), aids);
                InjectVehiclePhysics(aids);
            }

            // These three parts are looked up among children and injected optionally, so their
            // absence neither throws nor registers anything.
            speedControl = GetComponentInChildren<SpeedControlDevice>(true);
            AddInteriorComponent(typeof(ISpeedControlDevice), speedControl);
            InjectVehiclePhysics(speedControl, optional: true);

            rabbitTurtleControl = GetComponentInChildren<RabbitTurtleController>(true);
            AddInteriorComponent(typeof(IRabbitTurtleController), rabbitTurtleControl);
            InjectVehiclePhysics(rabbitTurtleControl, optional: true);

            snowPlowController = GetComponentInChildren<SnowPlow>(true);
            AddInteriorComponent(typeof(ISnowPlow), snowPlowController);
            InjectVehiclePhysics(snowPlowController, optional: true);
        }

        protected override void InitVehicleDependencyComponents()
        {
            base.InitVehicleDependencyComponents();

            // cargoManager was assigned by the base physics stage, which Vehicle.Init runs before
            // this method.
            if (cargoManager != null)
                suspensionModifier.Setup(VehicleBase, cargoManager);

            ignitionController = new IgnitionController();
            AddInteriorComponent(typeof(IIgnitionController), ignitionController);
            InjectVehicle(ignitionController);

            fuelTank = GetComponentInChildren<FuelTank>(true);
            AddInteriorComponent(typeof(IFuelTank), fuelTank);
            InjectVehicle(fuelTank);

            // Each CreateIf factory can return null for vehicles of another kind, and
            // AddInteriorComponent then skips the registration.
            wheelLoaderController = WheelLoader.CreateIfWheelLoader(this);
            AddInteriorComponent(typeof(IWheelLoader), wheelLoaderController);

            dumperController = Dumper.CreateIfDumper(this);
            AddInteriorComponent(typeof(IDumper), dumperController);

            excavatorController = Excavator.CreateIfExcavator(this);
            // excavator needs a reference to vehicle rigitbody, so its exception to rule "dynamics dependencies are injected just after construction"
            if (excavatorController != null)
            {
                excavatorController.SetVehicle(this);
                AddInteriorComponent(typeof(IExcavator), excavatorController);
            }

            backhoeLoaderController = BackhoeLoader.CreateIfBackhoeLoader(this);
            AddInteriorComponent(typeof(IBackhoeLoader), backhoeLoaderController);

            inclinometerController = InclinometerController.CreateIfPickup(this);
            AddInteriorComponent(typeof(IInclinometer), inclinometerController);

            transferController = TransferController.CreateIfPickup(this);
            AddInteriorComponent(typeof(ITransfer), transferController);

            stabilizersController = Stabilizers.CreateIfVehicleHasStabilizers(this);
            AddInteriorComponent(typeof(IStabilizers), stabilizersController);

            sensorController = GetComponentInChildren<Sensor.SensorController>(true);
            AddInteriorComponent(typeof(Sensor.ISensorController), sensorController);
            InjectVehicle(sensorController);

            RampControl rampControl = GetComponentInChildren<RampControl>(true);
            AddInteriorComponent(typeof(IRampControl), rampControl);
            InjectVehicle(rampControl, optional: true);

            retarderController = GetComponentInChildren<RetarderController>(true);
            // Unlike the optional injections above, the retarder is both registered and injected
            // only when it exists, so non-optional InjectVehicle cannot throw here.
            if (ObjectUtil.IsNotNull(retarderController))
            {
                AddInteriorComponent(typeof(IRetarderController), retarderController);
                InjectVehicle(retarderController);
            }

            // doors is serialized and injected non-optionally, so a missing reference throws at
            // the end of initialisation.
            AddInteriorComponent(typeof(IDoorCollection), doors);
            InjectVehicle(doors);
        }

        /// <summary>
        /// After the base links the two vehicles, the suspension is set up again against the
        /// coupled vehicle's cargo when that vehicle has one.
        /// </summary>
        public override void SetVehicleBehind(Vehicle v)
        {
            base.SetVehicleBehind(v);
            ICargo cargo = v.GetInteriorComponent<ICargo>();
            if (cargo != null)
                suspensionModifier.Setup(vehicleBase, cargo);
        }

        void Update()
        {
            // Until SetVehiclePhysics has run Init, the engine and preselector are not wired, so
            // the frame is skipped.
            if (!IsReady())
                return;
            gearPreselector.Update();
            SleepWheelPatch();
            engine.Update();
        }

        /// <summary>
        /// Chooses the sleep criteria every frame from four raw integer values read from the
        /// physics data.
        /// </summary>
        void SleepWheelPatch()
        {
            if (VehicleBase == null)
                return;

            int neutral = VehicleBase.data.Get(1, 3);
            // The stored integers are divided by 10000 to get a fraction, so a stored 1500 becomes
            // 0.15, which passes the > 0.1 test.
            float structuralDamage = VehicleBase.data.Get(0, 1) / 10000f;
            int clutchBroken = VehicleBase.data.Get(1, 12);
            float clutch = VehicleBase.data.Get(0, 4) / 10000f;

            // Relaxed is chosen only when all four conditions hold together; if any one fails, the
            // criteria revert to Strict on the same frame.
            if (neutral != 0
                && structuralDamage > 0.1f
                && clutchBroken != 0 && clutch < 0.9)
            {
                VehicleBase.vehicleSleepCriteria = VehiclePhysics.VehicleBase.VehicleSleepCriteria.Relaxed;
            }
            else
            {
                VehicleBase.vehicleSleepCriteria = VehiclePhysics.VehicleBase.VehicleSleepCriteria.Strict;
            }
        }
    }
}
