using UnityEngine;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using TellaDor.Services;
using Zenject;
using VehicleDynamics;
using static VehiclePhysics.VehicleBase;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets the least of the road grips and store it in a Float Variable")]
    public class GetLeastRoadGrip : FsmStateAction
    {

        #region Private Vars    
        private IVehicle query;
        #endregion // Private Vars

        public FsmFloat LeastRoadGrip;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;
        #region Dependency Injection
        // The method with the Inject attribute is resolved from context by Zenject framework 
        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            vehicleService.SubscribeVehicleReady(()=>{
                query = vehicleService.MainVehicle.Dynamics;
            });
        }
        #endregion // Dependency Injection

        #region Public Methods
        // Code that runs on entering the state.
        public override void OnEnter()
        {
            DoGetGrip();

            if (!everyFrame)
            {
                Finish();
            }
        }

        // Code that runs every frame.
        public override void OnUpdate()
        {
            DoGetGrip();
        }
        #endregion // Public Methods

        #region Private Methods
        /// <summary>
        /// Gets the least tread between the wheels and store it on the FsmVariable
        /// </summary>
        private void DoGetGrip()
        {
            var auxValue = 1.0f;
            if (ObjectUtil.IsNull(query))
                return;

            foreach (var _wheelState in query.Wheels.WheelStates())
            {
                var gripBaseValue = 1.0f;
                if (ObjectUtil.IsNotNull(_wheelState.groundMaterial) && _wheelState.grounded)
                {
                    gripBaseValue = _wheelState.groundMaterial.grip;
                }

                // Puts the least on the auxiliar value and return it
                auxValue = gripBaseValue < auxValue ? gripBaseValue : auxValue;
            }

            this.LeastRoadGrip.Value = auxValue;
        }
        #endregion //Private Methods
    }
}
