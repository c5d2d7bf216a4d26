/*
 * Chooses which passengers service to bind from the simulator mode. Simulation and test-scene
 * modes get the full bus service or a basic one, depending on the exercise vehicle. Instructor
 * mode gets the prefab service or a dummy, depending on the product root. Replay mode gets a
 * replay service only for one product root. Each branch also binds ISceneService to the same
 * service.
 */
using VehicleDynamics;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Passengers
{
    public class PassengersSceneInstaller : SMKMonoInstaller
    {
        [SerializeField] private GameObject servicePrefab;
        [SerializeField] private GameObject piServicePrefab;
        [SerializeField] private GameObject replayServicePrefab;
        [SerializeField] private GameObject basicServicePrefab;

        
        [Inject] private IVehicleDatabaseService _vehicleDb;
        [Inject] private IContextService _contextService;

        public override void InstallBindings()
        {
            // Modes are tested in this order, and a mode matching none of them leaves this
            // installer binding nothing.
            if (SMKMonoInstaller.SimMode.IsSimulationMode() || SMKMonoInstaller.SimMode.IsTestSceneMode())
                InstallPassengersScene();
            else if (SMKMonoInstaller.SimMode.IsInstructorMode()) 
                InstallPIPassengersScene();
            else if (SMKMonoInstaller.SimMode.IsReplayMode()) 
                InstallReplayPassengersScene();
        }
        
        private void InstallPassengersScene()
        {
            // Both branches bind the same two interfaces and differ only in the prefab used.
            if (InstallAsBus())
            {
                // The service is built from the prefab in its own subcontainer. ISceneService uses
                // FromResolve, so it points at that same single instance instead of creating a
                // second one.
                Container.Bind<IPassengersService>().FromSubContainerResolve().ByPrefab(servicePrefab).AsSingle();
                Container.Bind<ISceneService>().To<IPassengersService>().FromResolve();
            }
            else
            {
                Container.Bind<IPassengersService>().FromSubContainerResolve().ByPrefab(basicServicePrefab).AsSingle();
                Container.Bind<ISceneService>().To<IPassengersService>().FromResolve();
            }
        }

        private void InstallPIPassengersScene()
        {
            // only add PI Passengers Service to the PI version of the Game 
            if (SMKMonoInstaller.Configuration.ProductModel.ProductRoot == "STPI")
            {
                Container.Bind<IPIPassengersService>().FromSubContainerResolve().ByPrefab(piServicePrefab).AsSingle();
                Container.Bind<ISceneService>().To<IPIPassengersService>().FromResolve();
            }
            else
            {
                // Without the prefab, a dummy type is bound to both interfaces, so resolving them
                // still succeeds.
                Container.Bind<IPIPassengersService>().To<DummyPIPassengersService>().AsSingle();
                Container.Bind<ISceneService>().To<DummyPIPassengersService>().AsSingle();
            }
        }
        private void InstallReplayPassengersScene()
        {
            // For any other product root, replay mode binds nothing here.
            if (SMKMonoInstaller.Configuration.ProductModel.ProductRoot != "STPI") return;
            Container.Bind<IReplayPassengersService>().FromSubContainerResolve().ByPrefab(replayServicePrefab).AsSingle();
            Container.Bind<ISceneService>().To<IReplayPassengersService>().FromResolve();
        }
        
        private bool InstallAsBus()
        {
            // Looks up the vehicle by the exercise's "VEHICLE_TYPE" parameter used as a menu key,
            // and asks whether it is a bus.
            return _vehicleDb.GetByMenuKey(_contextService.OriginalExerciseParameteres["VEHICLE_TYPE"]).IsBus();
        }
    }
}
