using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using VehicleDynamics;
using Zenject;

// The project's bus writers' owner in a live scene: once the scene is initialized and the user vehicle ready it makes the writers of the parts the
// vehicle has and of the scene services that publish on the bus (as their Create methods allow), and has them write
// every frame.
namespace TellaDor.Services.Bus
{
    public class BusWriters : IInitializable, IInitializeInScene, IFinalizeInScene, ITickable, IDisposable
    {
        [Inject] private IOrchestrator orchestrator;
        [Inject] private IDataBusService bus;
        [Inject] private IVehicleService vehicleService;
        [Inject] private IInputService inputService;
        [Inject] private IConfiguration configuration;
        [Inject] private IContextService contextService;
        [Inject] private IVehicleLightsController lightsController;
        [InjectOptional] private IPassengersService passengersService;
        [InjectOptional] private IMiningOperationsService miningOperationsService;
        [InjectOptional] private ITrafficService trafficService;
        [InjectOptional] private Infraction.IInfractionService infractionService;
        private List<IBusWriter> writers = new List<IBusWriter>();

        public void Initialize()
        {
            orchestrator.SubscribeInitializeInScene(this);
            orchestrator.SubscribeFinalizeInScene(this);
        }

        // The scene's services are finalized after this: the writers stop first.
        public void FinalizeInScene()
        {
            Dispose();
        }

        // After the scene's parts (the lights among them) have initialized.
        public void InitializeInScene()
        {
            vehicleService.SubscribeVehicleReady(CreateWriters);
        }

        private void CreateWriters()
        {
            IBusWriter[] all =
            {
                AidsWriter.CreateWithFirstFound(bus, vehicleService), BackhoeLoaderWriter.CreateWithFirstFound(bus, vehicleService),
                BrakesWriter.CreateWithFirstFound(bus, vehicleService), BulldozerWriter.CreateWithFirstFound(bus, vehicleService),
                CargoWriter.CreateWithFirstFound(bus, vehicleService), DumperWriter.CreateWithFirstFound(bus, vehicleService),
                EngineWriter.CreateWithFirstFound(bus, vehicleService), ExcavatorWriter.CreateWithFirstFound(bus, vehicleService),
                FifthWheelWriter.CreateWithFirstFound(bus, vehicleService), ForkControllerWriter.CreateWithFirstFound(bus, vehicleService),
                FuelTankWriter.CreateWithFirstFound(bus, vehicleService), GearPreselectorWriter.CreateWithFirstFound(bus, vehicleService),
                GearboxWriter.CreateWithFirstFound(bus, vehicleService),
                InclinometerWriter.CreateWithFirstFound(bus, vehicleService), KickstandWriter.CreateWithFirstFound(bus, vehicleService),
                MachineryBladeWriter.CreateWithFirstFound(bus, vehicleService), RabbitTurtleModeWriter.CreateWithFirstFound(bus, vehicleService),
                RampWriter.CreateWithFirstFound(bus, vehicleService), RipperWriter.CreateWithFirstFound(bus, vehicleService),
                SensorControllerWriter.CreateWithFirstFound(bus, vehicleService), SnowPlowWriter.CreateWithFirstFound(bus, vehicleService),
                SpeedControlDeviceWriter.CreateWithFirstFound(bus, vehicleService), StabilizersWriter.CreateWithFirstFound(bus, vehicleService),
                TransferWriter.CreateWithFirstFound(bus, vehicleService), WheelLoaderWriter.CreateWithFirstFound(bus, vehicleService),
                WindWriter.CreateWithFirstFound(bus, vehicleService),
                // The ignition key is VehicleInputWriter's (-1 off, 0 on, as its readers take it); IgnitionWriter's IgnitionState flipped it every frame.
                VehicleInputWriter.Create(bus, vehicleService, inputService), DoorsWriter.Create(bus, vehicleService),
                LightsWriter.Create(bus, lightsController), ExtendedLightsWriter.Create(bus, vehicleService, lightsController),
                PassengersWriter.Create(bus, passengersService), SceneryCargoManagerWriter.Create(bus, miningOperationsService),
                TrafficWriter.Create(bus, trafficService, configuration, contextService), InfractionWriter.Create(bus, infractionService)
            };
            writers = all.Where(writer => writer != null).ToList();
        }

        public void Tick()
        {
            foreach (IBusWriter writer in writers)
                writer.Write();
        }

        public void Dispose()
        {
            writers.ForEach(writer => writer.Dispose());
            writers.Clear();
        }
    }
}
