using VehicleDynamics;
using VehicleFactory;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Exercise within scene context manager.
    /// </summary>
    public class ContextManagerScene
    {
        private IContextService contextService;
        private IVehicleService vehicleService;
        private IVehicleConfigurationParserService vehicelConfigurationParserService;
        private IPhysicEnvironmentService physicEnvironmentService;
        private ICargo cargo;

        /// <summary>
        /// Inject services
        /// </summary>
        /// <param name="context">Context Service.</param>
        /// <param name="vehicle">Vehicle Service.</param>
        /// <param name="physicEnvironment">PhysicEnvironment service.</param>
        [Inject]
        private void Init(IContextService context, IVehicleService vehicle, IPhysicEnvironmentService physicEnvironment,IVehicleConfigurationParserService vehicleConfigurationParser)
        {
            contextService = context;
            vehicleService = vehicle;
            vehicelConfigurationParserService = vehicleConfigurationParser;
            physicEnvironmentService = physicEnvironment;

            if (vehicleService.IsServiceReady)
                SubscribeToVehicleReady();
            else
                vehicleService.OnServiceReady += OnServiceReady;

            if (physicEnvironmentService.IsServiceReady)
                SubscribeToChangesWindDirection();
            else
                physicEnvironmentService.OnServiceReady += OnWindServiceReady;

        }
        /// <summary>
        /// Callback called when the user changes the wind direction.
        /// </summary>
        /// <param name="direction">New wind direction</param>
        private void OnChangeWindDirection(PhysicEnvironmentService.WindDirection direction)
        {
            if (contextService.ModifiedExerciseParameteres.ContainsKey("WIND_DIRECTION"))
                contextService.ModifiedExerciseParameteres["WIND_DIRECTION"] = physicEnvironmentService.GetMenuKeyWindDirection(direction);
        }
        /// <summary>
        /// Callback called when the wind service is ready
        /// Subscribes to changes in the wind direction
        /// </summary>
        /// <param name="service">service to be ready</param>
        private void OnWindServiceReady(IService service)
        {
            //unsubscribe wind service
            physicEnvironmentService.OnServiceReady -= OnWindServiceReady;

            //Subscribe to changes in the wind direction
            SubscribeToChangesWindDirection();
        }
        /// <summary>
        /// Callback called when the vehicle service is ready
        /// </summary>
        /// <param name="service">service to be ready</param>
        private void OnServiceReady(IService service)
        {
            //unsubscribe vehicle service
            vehicleService.OnServiceReady -= OnServiceReady;

            //Subscribe to changes in the vehicle load
            SubscribeToVehicleReady();

        }

        /// <summary>
        /// Subscribe to changes in the wind direction
        /// </summary>
        private void SubscribeToChangesWindDirection()
        {
            physicEnvironmentService.OnServiceReady -= OnServiceReady;

            physicEnvironmentService.OnChangeWindDirection += OnChangeWindDirection;
        }
        /// <summary>
        /// Subscribe vehicle service to changes in its load.
        /// </summary>
        private void SubscribeToVehicleReady()
        {
            cargo = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ICargo> ();
            if (cargo != null)
                cargo.OnLoadChanged +=OnLoadChanged;
        }

        /// <summary>
        /// Update the load parameters when the user changes it
        /// </summary>
        private void OnLoadChanged()
        {
            UpdateLoad ();
        }

        /// <summary>
        /// Updates the load parameters.
        /// </summary>
        private void UpdateLoad()
        {
			if (contextService.ModifiedExerciseParameteres.ContainsKey ("WEIGHT_CHARGE"))
				contextService.ModifiedExerciseParameteres ["WEIGHT_CHARGE"] = cargo.FillLevel ().ToString ("0.00");
			
			if (contextService.ModifiedExerciseParameteres.ContainsKey ("POSITION_CHARGE"))
				contextService.ModifiedExerciseParameteres ["POSITION_CHARGE"] = vehicelConfigurationParserService.ParseLongitudinalLoadFromDynamicsToMenu(cargo.LongitudinalPosition);

			if (contextService.ModifiedExerciseParameteres.ContainsKey ("LAT_POSITION_CHARGE"))
                contextService.ModifiedExerciseParameteres ["LAT_POSITION_CHARGE"] = vehicelConfigurationParserService.ParseLateralLoadFromDynamicsToMenu(cargo.LateralPosition);
			
			if (contextService.ModifiedExerciseParameteres.ContainsKey ("VERT_POSITION_CHARGE"))
                contextService.ModifiedExerciseParameteres ["VERT_POSITION_CHARGE"] = vehicelConfigurationParserService.ParseVerticalLoadFromDynamicsToMenu(cargo.VerticalPosition);
		
			if (contextService.ModifiedExerciseParameteres.ContainsKey ("CHARGE_VISCOSITY"))
                contextService.ModifiedExerciseParameteres ["CHARGE_VISCOSITY"] = vehicelConfigurationParserService.ParseViscosityLevelFromDynamicsToMenu (cargo.Viscosity);
        }
    }
}
