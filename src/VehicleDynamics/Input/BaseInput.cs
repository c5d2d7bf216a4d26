/*
 * Hosts a set of input modules and forwards Unity's Update, FixedUpdate and OnDestroy calls to
 * each of them. Zenject calls Init first, which gathers the enabled modules, injects them through
 * the container and disables this component because no vehicle controller is set yet.
 * SetUserVehicle later supplies the vehicle, turns off VPStandardInput components under its
 * controller, re-enables this component and initialises every module with the vehicle and input
 * service. The module count stays 0 until Init runs, so every forwarding loop does nothing before
 * injection.
 */
using System.Linq;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics;
using Zenject;
using TellaDor.Vehicles;

namespace VehicleDynamics.Input
{
    public abstract class BaseInput : MonoBehaviour, IUserVehicleReliant
    {
        private VehicleBase vehicleController;
        protected Vehicle vehicle;
        protected IInputService inputService;
        private BaseInputModule[] inputModules;
        private int inputModuleCount;

        [Inject]
        public virtual void Init(DiContainer container, IInputService input)
        {
            inputService = input;
            // Modules whose enabled flag is false at this moment are left out for good; enabling
            // them later does not add them to the forwarding loops.
            inputModules = GetInputModules();
            inputModuleCount = inputModules.Length;
            for (int i = 0; i < inputModuleCount; i++)
            {
                container.Inject(inputModules[i]);
            }

            DetermineEnabled();
        }

        protected virtual BaseInputModule[] GetInputModules()
        {
            return TellaDor.Reflection.ReflectionUtils.GetAllFields<BaseInputModule>(this).Where(inputModule => inputModule.enabled).ToArray();
        }

        public void SetUserVehicle(IUserVehicle userVehicle)
        {
            vehicle = (Vehicle)userVehicle.Dynamics;
            vehicleController = vehicle.VehicleBase;
            Assert.IsNotNull(vehicle);
            Assert.IsNotNull(vehicleController);

            // Passing true also reaches VPStandardInput components on inactive child objects, so
            // they are switched off as well.
            vehicleController.GetComponentsInChildren<VPStandardInput>(true).ToList().ForEach((VPStandardInput input) => input.enabled = false);

            DetermineEnabled();

            for (int i = 0; i < inputModuleCount; i++)
            {
                inputModules[i].Init(vehicle, inputService);
            }
        }

        private void DetermineEnabled()
        {
            enabled = ObjectUtil.IsNotNull(vehicleController);
        }

        protected virtual void Update()
        {
            for (int i = 0; i < inputModuleCount; i++)
            {
                inputModules[i].Update();
            }
        }

        protected virtual void FixedUpdate()
        {
            for (int i = 0; i < inputModuleCount; i++)
            {
                inputModules[i].FixedUpdate();
            }
        }

        private void OnDestroy()
        {
            for (int i = 0; i < inputModuleCount; i++)
            {
                inputModules[i].Dispose();
            }
        }
    }
}
