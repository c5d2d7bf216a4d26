/*
 * Builds a bulldozer's parts in two stages, each of which runs the base stage first. The first
 * stage sets up the parts that take the physics controller: a new engine, the serialized gearbox
 * and the bulldozer logic. The second stage sets up the parts that take the vehicle: ignition,
 * fuel tank, blade, ripper and sensors. Each part is registered under its interface type. Braking
 * distance and top speed are fixed constants.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics {
    public class BulldozerVehicle : Vehicle
    {
        [SerializeField] GearboxController gearboxController;

        protected override void InitVehiclePhysicsDependencyComponents()
        {
            base.InitVehiclePhysicsDependencyComponents();

            Engine engine = new Engine();
            AddInteriorComponent( typeof( IEngine ), engine );
            AddToInternalDependencies( engine );
            InjectVehiclePhysics( engine );

            InjectVehiclePhysics( gearboxController );
            AddInteriorComponent( typeof( IGearbox ), gearboxController );
            AddToInternalDependencies( gearboxController );

            var bulldozer = new Bulldozer();
            AddInteriorComponent( typeof( IBulldozer ), bulldozer );
            InjectVehiclePhysics( bulldozer );
        }

        protected override void InitVehicleDependencyComponents()
        {
            base.InitVehicleDependencyComponents();

            IgnitionController ignitionController = new IgnitionController();
            AddInteriorComponent( typeof( IIgnitionController ), ignitionController );
            InjectVehicle( ignitionController );

            // The true flag also searches inactive children; if no FuelTank exists in the
            // hierarchy, Unity returns null and that null is what gets registered and injected.
            FuelTank fuelTank = GetComponentInChildren<FuelTank>(true);
            AddInteriorComponent( typeof( IFuelTank ), fuelTank );
            InjectVehicle( fuelTank );

            // The blade and ripper are registered but receive no InjectVehicle call, unlike
            // ignition, fuel tank and sensors.
            MachineryBlade machineryBlade = MachineryBlade.CreateIfMachineryBlade(this);
            AddInteriorComponent(typeof(IMachineryBlade), machineryBlade);         

            Ripper ripper = Ripper.CreateIfRipper(this);
            AddInteriorComponent(typeof(IRipper), ripper);

            Sensor.SensorController sensorController = GetComponentInChildren<Sensor.SensorController>(true);
            AddInteriorComponent(typeof(Sensor.ISensorController), sensorController);
            InjectVehicle(sensorController);
        }

        public override float TheoricalBrakingDistanceInMeters()
        {
            // A constant 2 m, independent of speed or state, unlike Motorcycle, which derives its
            // distance from the physics controller.
            return 2f;
        }

        public override float MaxSpeedInKilometersPerHour()
        {
            // Reports a fixed 1 km/h as the top speed.
            return 1f;
        }        
    }
}
