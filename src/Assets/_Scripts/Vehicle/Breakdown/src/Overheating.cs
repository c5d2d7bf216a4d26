/*
 * Shows engine overheating as smoke on the vehicle's 3D model. The creation service arrives
 * through Zenject method injection. Setup reads the OverHeatSmokeDescriptor on Model3D and builds
 * an OverHeatingEvent with it. Break and Repair start and stop the smoke after updating the flag.
 */
using TellaDor.Vehicles;
using UnityEngine;
using TellaDor.Services.Network.Messages;
using TellaDor.Services;
using Zenject;
using UnityEngine.Rendering;
using RNG = UnityEngine.Random;
using Ookii.Dialogs;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class Overheating : Breakdown
    {
        private IGameObjectCreationService _gameObjectCreationService;
        private OverHeatingEvent overHeatingEvent;
        private GameObject model;

        public override Id Id
        {
            get
            {
                return Id.Overheating;
            }
        }

        /// <summary>
        /// Injection must happen before Setup, because Setup passes this service to
        /// OverHeatingEvent.Init.
        /// </summary>
        [Inject]
        private void Inject(IGameObjectCreationService gameObjectCreationService)
        {
            _gameObjectCreationService = gameObjectCreationService;
        }

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            model = userVehicle.Model3D;
            OverHeatSmokeDescriptor overHeatSmokeDescriptor = model.GetComponent<OverHeatSmokeDescriptor>();
            overHeatingEvent = new OverHeatingEvent();
            overHeatingEvent.Init(overHeatSmokeDescriptor, model.transform, _gameObjectCreationService);
        }

        public override void Break()
        {
            // The base runs first, so OnBreakDown handlers run before the smoke starts.
            base.Break();
            overHeatingEvent.FireSmokeEvent();
        }

        public override void Repair()
        {
            base.Repair();
            overHeatingEvent.StopSmokeEvent();
        }
    }
}
