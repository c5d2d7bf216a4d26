/*
 * Copies the x component of the main vehicle's raw sensor rotation into eulerRotationX, once on
 * enter or every frame when everyFrame is set. The sensor controller is looked up when the vehicle
 * service reports the vehicle ready. Before that, or while the service is not ready, the variable
 * keeps its previous value.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using UnityEngine;
using Zenject;
using TellaDor.Services;
using VehicleDynamics;
using VehicleDynamics.Sensor;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Check the slope in degrees where the vehicle is positioned")]
    public class GetEulerLocalRotationX : FsmStateAction
    {
        #region Private Vars
        private ISensorController vehicleSensor;
        private IVehicleService vehicleService;
        #endregion // Private Vars
        [Tooltip("Over 0 is Downhill. Under 0 is Uphill")]
        public FsmFloat eulerRotationX;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        #region Dependency Injection
        // The method with the Inject attribute is resolved from context by Zenject framework 
        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            // This yields no sensor if the vehicle dynamics lack the component, and the null check
            // in DoGetEulerRotationX then skips the update.
            vehicleSensor = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISensorController>();
        }
        #endregion // Dependency Injection

        #region Public Methods
        // Code that runs on entering the state.
        public override void OnEnter()
        {
            base.OnEnter();

            DoGetEulerRotationX();

            if (!everyFrame)
            {
                Finish();
            }
        }

        // Code that runs every frame.
        public override void OnUpdate()
        {
            DoGetEulerRotationX();
        }
        #endregion // Public Methods

        #region Private Methods
        private void DoGetEulerRotationX()
        {
            // vehicleService is used without a null check, so PostInject must have run before the
            // state is entered.
            if (vehicleService.IsServiceReady && ObjectUtil.IsNotNull(vehicleSensor))
            {
                eulerRotationX.Value = vehicleSensor.RotationRaw.x;
            }
        }
        #endregion //Private Methods
    }
}
