using System;
using TellaDor.Services;
using UnityEngine;
using Zenject;

// The project's traffic vehicle factory base: ready once it has the object creation service; builds a traffic
// entity from the pieces (root, physics, 3D model) of the collection it was given, once they are loaded.
namespace VehicleFactory
{
    public abstract class BaseTrafficVehicleFactory
    {
        protected readonly DiContainer container;
        protected TrafficVehiclePieceCollection vehicle;
        private IGameObjectCreationService gameObjectCreationService;

        protected BaseTrafficVehicleFactory(DiContainer container)
        {
            this.container = container;
        }

        public void Setup(IGameObjectCreationService gameObjectCreationService, Action<BaseTrafficVehicleFactory> onLoaded)
        {
            this.gameObjectCreationService = gameObjectCreationService;
            onLoaded?.Invoke(this);
        }

        public bool IsReady()
        {
            return gameObjectCreationService != null;
        }

        protected GameObject InstantiateRoot()
        {
            return vehicle.RootPrefab.Get<GameObject>();
        }

        protected GameObject InstantiatePhysics()
        {
            return vehicle.PhysicsPrefab.Get<GameObject>();
        }

        protected GameObject InstantiateGraphics()
        {
            return vehicle.Model3DPrefab.Get<GameObject>();
        }
    }
}
