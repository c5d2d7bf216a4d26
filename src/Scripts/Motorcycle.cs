/*
 * Assembles a motorcycle's parts across three initialization stages, each running its base stage
 * first. The kickstand needs no dependencies. The gearbox, riding aids, engine and fall-off
 * generator take the physics controller. The gear state machine, ignition, fuel tank, maneuver,
 * sensor and lean parts take the vehicle. Each part is registered under its interface and kept in
 * a field. Reposition later reuses the fall-off generator found during setup. Braking distance
 * comes from the physics controller, while top speed is a fixed 50 km/h.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class Motorcycle : Vehicle
    {
        [SerializeField] GearboxController gearboxController;

        /// <summary>
        /// Of these references, only fallOffGenerator is read outside initialization, by
        /// Reposition.
        /// </summary>
        GearboxStateMachine gearboxStateMachine;
        Engine engine;
        Sensor.SensorController sensorController;
        FuelTank fuelTank;
        MotorcycleLeanWorkarround leanController;
        Kickstand kickstand;
        IgnitionController ignitionController;
        ManeuverController maneuverController;
        MotorcycleAidsController aids;
        FallOffGenerator fallOffGenerator;

        protected override void InitComponentsWithoutDependencies()
        {
            base.InitComponentsWithoutDependencies();

            // Created in the dependency-free stage because it needs neither the physics controller
            // nor the vehicle injected.
            kickstand = new Kickstand();
            AddInteriorComponent( typeof( IKickstand ), kickstand );
        }

        protected override void InitVehiclePhysicsDependencyComponents()
        {
            base.InitVehiclePhysicsDependencyComponents();

            AddInteriorComponent( typeof( IGearbox ), gearboxController );
            AddToInternalDependencies( gearboxController );
            InjectVehiclePhysics( gearboxController );

            aids = new MotorcycleAidsController();
            AddInteriorComponent(typeof(IAids), aids);
            InjectVehiclePhysics(aids);

            engine = new Engine();
            AddInteriorComponent( typeof( IEngine ), engine );
            AddToInternalDependencies( engine );
            InjectVehiclePhysics( engine );
            // Includes inactive children; Reposition calls GetUp on this reference, so it must be
            // non-null by then.
            fallOffGenerator = GetComponentInChildren<FallOffGenerator>(true);
            AddInteriorComponent(typeof(IFallOff), fallOffGenerator);
            InjectVehiclePhysics(fallOffGenerator);
        }

        protected override void InitVehicleDependencyComponents()
        {
            base.InitVehicleDependencyComponents();

            // Receives the serialized gearbox directly through its constructor and is itself never
            // injected.
            gearboxStateMachine = new GearboxStateMachine( gearboxController );
            AddInteriorComponent( typeof( IGearStateMachine ), gearboxStateMachine );

            ignitionController = new IgnitionController();
            AddInteriorComponent( typeof( IIgnitionController ), ignitionController );
            InjectVehicle( ignitionController );



            fuelTank = GetComponentInChildren<FuelTank>( true );
            AddInteriorComponent( typeof( IFuelTank ), fuelTank );
            // The only injection here that passes the extra true argument; the bulldozer's fuel
            // tank is injected without it.
            InjectVehicle( fuelTank, true );

            maneuverController = GetComponentInChildren<ManeuverController>(true);
            AddInteriorComponent(typeof(IManeuver), maneuverController);
            InjectVehicle(maneuverController);

            sensorController = GetComponentInChildren<Sensor.SensorController>( true );
            AddInteriorComponent( typeof( Sensor.ISensorController ), sensorController );
            InjectVehicle( sensorController );

            leanController = GetComponentInChildren<MotorcycleLeanWorkarround>( true );
            AddInteriorComponent(typeof(IMotorcycleLean), leanController);
            InjectVehicle(leanController);
        }

        public override void Reposition( Vector3 position, Quaternion rot )
        {
            // Base repositioning runs first, then GetUp is called on the fall-off generator at the
            // new pose.
            base.Reposition( position, rot );
            fallOffGenerator.GetUp();
        }

        public override float TheoricalBrakingDistanceInMeters()
        {
            // Delegates to Utils with the physics controller, so the result follows the
            // controller's state instead of a constant.
            return Utils.TheoricalBrakingDistanceInMeters( vehicleBase );
        }

        public override float MaxSpeedInKilometersPerHour()
        {
            // Fixed 50 km/h top speed.
            return 50f;
        }
    }
}
