/*
 * Sets LightsOn to whether any driving or work light is on. It reads the injected lights
 * controller on enter and, when everyFrame is set, on every update.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using UnityEngine;
using Zenject;
using TellaDor.Services;
using TellaDor.Vehicles;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Get the state of the lights")]
    public class AreDrivingLightsOn : FsmStateAction
    {
        IVehicleLightsController LightsController;
        IVehicleService vehicleService;
        public FsmBool LightsOn;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;
        #region Dependency Injection
        [Inject]
        public void PostInject(IVehicleLightsController LightsController, IVehicleService vehicleService) 
        {
            this.LightsController = LightsController;
            this.vehicleService = vehicleService;
        }
        #endregion //Dependency Injection

        #region Public Methods
        public override void OnEnter()
        {
            base.OnEnter();

            GetLightsState();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
           GetLightsState();
        }
        #endregion //Public Methods

        #region Private Methods
        void GetLightsState()
        {
            // Until both services are injected and the vehicle service is ready, LightsOn keeps
            // its previous value instead of being reset.
            if (ObjectUtil.IsNotNull(LightsController) && ObjectUtil.IsNotNull(vehicleService) && vehicleService.IsServiceReady)
            {
                // The result is true if any one of the dipped beam, full beam, back work light or
                // front work light is on.
                LightsOn.Value = (LightsController.GetLightStatus(VehicleLightsController.LightID.DippedBeam) || LightsController.GetLightStatus(VehicleLightsController.LightID.FullBeam)
                    || LightsController.GetLightStatus(VehicleLightsController.LightID.BackWorkLight)) || LightsController.GetLightStatus(VehicleLightsController.LightID.FrontWorkLight);
            }
        }
        #endregion //Private Methods
    }
}
